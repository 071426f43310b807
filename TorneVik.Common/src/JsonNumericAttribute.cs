/*
 * Marker attribute with no members, applicable once to enum types.
 */
using System;

namespace TorneVik.Common
{
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class JsonNumericAttribute : Attribute
    {
    }
}
