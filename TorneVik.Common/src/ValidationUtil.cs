/*
 * Collects validation error messages; IsValid becomes false once any message has been added.
 */
using System.Collections.Generic;

namespace TorneVik.Common
{
    public class ValidationResult
    {
        /// <summary>
        /// Each read builds a fresh result, so errors added to one result never affect another.
        /// </summary>
        public static ValidationResult Success
        {
            get { return new ValidationResult(); }
        }

        public ValidationResult()
        {
            Messages = new List<string>();
            IsValid = true;
        }

        /// <summary>
        /// Returns this so calls can be chained. Once an error is added, IsValid stays false.
        /// </summary>
        public ValidationResult AddError(string message)
        {
            Messages.Add(message);
            IsValid = false;
            return this;
        }

        public ValidationResult AddError(Error error)
        {
            return AddError(error.Message);
        }

        public bool IsValid { get; private set; }

        public IList<string> Messages { get; private set; }
    }

    public class ValidationUtil
    {
        /// <summary>
        /// Returns a fresh success for any instance, null included.
        /// </summary>
        public static ValidationResult Validate(object instance)
        {
            return ValidationResult.Success;
        }
    }
}
