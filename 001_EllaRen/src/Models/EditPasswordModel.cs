using System.Collections.Generic;
using System.Linq;
using EllaRen.Resources;
using MDTWeb.Enums;
using MDTWeb.Models;

namespace EllaRen.Models
{
    /// <summary>
    /// The edit password form: the old password, the new one typed twice, which fields are in
    /// error and the message telling why.
    /// </summary>
    public class EditPasswordModel : ChangePasswordModel
    {
        private string newPasswordValidation;
        private bool oldPasswordValid = true;
        private bool newPasswordValid = true;
        private string validationMessage;

        public string NewPasswordValidation
        {
            get => newPasswordValidation;
            set => SetPropertyAndNotifyChanged(ref newPasswordValidation, value);
        }

        public bool OldPasswordValid
        {
            get => oldPasswordValid;
            set => SetPropertyAndNotifyChanged(ref oldPasswordValid, value);
        }

        /// <summary>
        /// Marks both new password fields.
        /// </summary>
        public bool NewPasswordValid
        {
            get => newPasswordValid;
            set => SetPropertyAndNotifyChanged(ref newPasswordValid, value);
        }

        /// <summary>
        /// One line per problem found; empty when there is none.
        /// </summary>
        public string ValidationMessage
        {
            get => validationMessage;
            set => SetPropertyAndNotifyChanged(ref validationMessage, value);
        }

        /// <summary>
        /// The checks made before sending: the old and the new password are filled in, and the
        /// new one is typed the same twice. Marks the fields in error and returns whether all
        /// checks pass.
        /// </summary>
        public bool Validate()
        {
            var messages = new List<string>();

            OldPasswordValid = !string.IsNullOrEmpty(OldPassword);
            NewPasswordValid = !string.IsNullOrEmpty(NewPassword);
            if (!OldPasswordValid || !NewPasswordValid)
            {
                messages.Add(AppResources.PasswordFieldsRequired);
            }
            else if (NewPassword != NewPasswordValidation)
            {
                NewPasswordValid = false;
                messages.Add(AppResources.PasswordsDoNotMatch);
            }

            ValidationMessage = string.Join("\n", messages);
            return !messages.Any();
        }

        /// <summary>
        /// Shows the server's validation errors: an incorrect password marks the old password
        /// field, a broken password rule the new password fields, an unknown error neither.
        /// </summary>
        public void SetValidationErrors(IEnumerable<PasswordValidationResult> validationResults)
        {
            var results = validationResults?.ToList() ?? new List<PasswordValidationResult>();

            OldPasswordValid = !results.Any(it => it.EditPasswordValidationError == EditPasswordValidationError.PasswordIncorrect);
            NewPasswordValid = results.All(it => it.EditPasswordValidationError == EditPasswordValidationError.PasswordIncorrect
                || it.EditPasswordValidationError == EditPasswordValidationError.UnknownError);
            ValidationMessage = string.Join("\n", results.Select(GetMessage).Distinct());
        }

        /// <summary>
        /// The text for one error; the error's parameter (e.g. the required length) fills {0}.
        /// </summary>
        private static string GetMessage(PasswordValidationResult result)
        {
            switch (result.EditPasswordValidationError)
            {
                case EditPasswordValidationError.PasswordIncorrect:
                    return AppResources.PasswordIncorrect;
                case EditPasswordValidationError.PasswordRequiredLength:
                    return string.Format(AppResources.PasswordRequiredLength, result.OptionalErrorParamater);
                case EditPasswordValidationError.PasswordRequireNonLetterOrDigit:
                    return AppResources.PasswordRequireNonLetterOrDigit;
                case EditPasswordValidationError.PasswordRequireDigit:
                    return AppResources.PasswordRequireDigit;
                case EditPasswordValidationError.PasswordRequireLowerCase:
                    return AppResources.PasswordRequireLowerCase;
                case EditPasswordValidationError.PasswordRequireUpperCase:
                    return AppResources.PasswordRequireUpperCase;
                default:
                    return AppResources.ExceptionDefault;
            }
        }
    }
}
