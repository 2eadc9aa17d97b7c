/*
 * Singleton for account REST calls: fetching the user account, requesting a password reset and
 * changing the password. A password change sends the model and reads back a list of strings. Each
 * string is an error key, optionally followed by a comma and one parameter. ParseValidationErrors
 * maps known keys through apiErrorMapping into PasswordValidationResult items, skipping keys it
 * does not know. A null list yields a single unknown-error result, while an empty list yields no
 * results.
 */
using SolneTor.Rest;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Service;
using MDTWeb.Service.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MDTWeb.Handlers
{
    public class UserAccountHandler : IUserAccountHandler
    {
        #region Api URI constants

        /// <summary>
        /// Route for fetching the user account.
        /// </summary>
        public const string UserAccountUri = "api/user/getuseraccount";

        #endregion Api URI constants
        /// <summary>
        /// Instance variables
        /// </summary>
        public static UserAccountHandler Instance { get; } = new UserAccountHandler();

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        private UserAccountHandler()
        {
        }

        #endregion Constructors

        #region Interface implementations

        public async Task<IEnumerable<PasswordValidationResult>> ChangePasswordAsync(IMDTWebClient client, ChangePasswordModel changePasswordModel)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.ChangePassword(client.BaseAddress, changePasswordModel);
            // The outcome depends only on Content, not on HasError; an empty list means no
            // validation errors.
            var changePasswordResponse = await client.PostAsync<IEnumerable<string>>(requestMsg);
            return ParseValidationErrors(changePasswordResponse.Content);
        }

        /// <summary>
        /// Keys are matched with the default case-sensitive string comparer, so any key not listed
        /// here is dropped from the results.
        /// </summary>
        static readonly Dictionary<string, EditPasswordValidationError> apiErrorMapping = new Dictionary<string, EditPasswordValidationError>
        {
            { "password_incorrect", EditPasswordValidationError.PasswordIncorrect },
            { "password_require_digit", EditPasswordValidationError.PasswordRequireDigit},
            { "password_required_length", EditPasswordValidationError.PasswordRequiredLength},
            { "password_require_lowercase", EditPasswordValidationError.PasswordRequireLowerCase},
            { "password_require_non_letter_or_digit", EditPasswordValidationError.PasswordRequireNonLetterOrDigit},
            { "password_require_uppercase", EditPasswordValidationError.PasswordRequireUpperCase},
        };

        public async Task<UserAccount> GetUserAccountAsync(IMDTWebClient client)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.GetUserAccount(client.BaseAddress);
            RestResponse<UserAccount> restResponse = await client.GetAsync<UserAccount>(requestMsg);
            // Any error gives null, so callers cannot tell one failure from another.
            return restResponse.HasError ? null : restResponse.Content;
        }

        public Task<RestResponse<Empty>> ForgotPasswordAsync(IMDTWebClient client, string email)
        {
            // Not async, so a null client throws at the call rather than through the task.
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.ForgotPassword(client.BaseAddress, email);
            return client.PostAsync<Empty>(requestMsg);
        }

        private IEnumerable<PasswordValidationResult> ParseValidationErrors(IEnumerable<string> validationErrors)
        {
            var parsedErrorCollection = new List<PasswordValidationResult>();
            if (validationErrors != null)
            {
                validationErrors.ToList().ForEach(it =>
                {
                    // "password_required_length,6" splits into two parts and gives
                    // PasswordRequiredLength with parameter "6". "password_require_digit" gives a
                    // null parameter. Three or more parts, such as "password_require_digit,a,b",
                    // also give a null parameter.
                    var splittedResult = it.Split(',');
                    if (apiErrorMapping.TryGetValue(splittedResult[0], out var mappedError))
                    {
                        parsedErrorCollection.Add(new PasswordValidationResult
                        {
                            EditPasswordValidationError = mappedError,
                            OptionalErrorParamater = splittedResult.Length == 2 ? splittedResult[1] : null
                        });
                    }
                });
            }
            else
            {
                parsedErrorCollection.Add(PasswordValidationResult.UnknownErrorResult);
            }
            return parsedErrorCollection;
        }

        #endregion Interface implementations
    }
}
