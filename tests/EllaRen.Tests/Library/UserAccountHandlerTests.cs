/*
 * Checks how UserAccountHandler.ChangePasswordAsync turns the server's list of code strings into
 * PasswordValidationResult values, with FakeMDTWebClient so nothing leaves the process. A 400 with
 * codes gives one result per known code, a 200 with an empty list gives none, and a 500 with no
 * content gives a single UnknownError.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models;
using SolneTor.Rest;
using Xunit;

namespace EllaRen.Tests.Library
{
    public class UserAccountHandlerTests
    {
        /// <summary>
        /// Every call sends an empty ChangePasswordModel; the fake ignores the body, so only the
        /// canned response shapes the result.
        /// </summary>
        static Task<IEnumerable<PasswordValidationResult>> ChangePassword(RestResponse<IEnumerable<string>> response) =>
            UserAccountHandler.Instance.ChangePasswordAsync(new FakeMDTWebClient(response), new ChangePasswordModel());

        [Fact]
        public async Task Validation_codes_map_to_errors_with_optional_parameter()
        {
            // A code may carry comma-separated parameters after its name.
            var codes = new[]
            {
                "password_incorrect", "password_require_digit", "password_required_length,6",
                "password_require_lowercase", "password_require_non_letter_or_digit", "password_require_uppercase,a,b",
                "some_new_code",
            };
            var results = await ChangePassword(new RestResponse<IEnumerable<string>>(codes, 400));

            // Seven codes give six results: required_length passes its "6" as
            // OptionalErrorParamater, require_uppercase with "a,b" yields null, and the
            // unrecognized some_new_code yields nothing.
            Assert.Equal(new (EditPasswordValidationError, string)[]
            {
                (EditPasswordValidationError.PasswordIncorrect, null),
                (EditPasswordValidationError.PasswordRequireDigit, null),
                (EditPasswordValidationError.PasswordRequiredLength, "6"),
                (EditPasswordValidationError.PasswordRequireLowerCase, null),
                (EditPasswordValidationError.PasswordRequireNonLetterOrDigit, null),
                (EditPasswordValidationError.PasswordRequireUpperCase, null),
            }, results.Select(r => (r.EditPasswordValidationError, r.OptionalErrorParamater)));
        }

        [Fact]
        public async Task Empty_list_is_success_and_missing_content_is_unknown_error()
        {
            Assert.Empty(await ChangePassword(new RestResponse<IEnumerable<string>>(new string[0], 200)));
            var failed = await ChangePassword(new RestResponse<IEnumerable<string>>(500, null, "error_unknown"));
            Assert.Equal(EditPasswordValidationError.UnknownError, Assert.Single(failed).EditPasswordValidationError);
        }
    }
}
