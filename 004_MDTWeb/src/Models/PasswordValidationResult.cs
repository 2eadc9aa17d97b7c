/*
 * Pairs a password-edit validation error code with an optional string parameter for that error.
 */
using MDTWeb.Enums;

namespace MDTWeb.Models
{
    public class PasswordValidationResult
    {
        public EditPasswordValidationError EditPasswordValidationError { get; set; }
        public string OptionalErrorParamater { get; set; }

        /// <summary>
        /// Static field holding one shared instance preset to UnknownError.
        /// </summary>
        public static PasswordValidationResult UnknownErrorResult = new PasswordValidationResult { EditPasswordValidationError = EditPasswordValidationError.UnknownError };
    }
}
