/*
 * Attributes declared in the DataAnnotations namespace carry no behavior, and RangeAttribute
 * discards its bounds.
 */
using System;

namespace System.ComponentModel.DataAnnotations
{
    public class RequiredAttribute : Attribute {}

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(int minimum, int maximum) {}
        public string ErrorMessage { get; set; }
    }
}
