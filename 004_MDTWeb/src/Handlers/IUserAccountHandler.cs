using System.Collections.Generic;
using System.Threading.Tasks;
using SolneTor.Rest;
using MDTWeb.Models;
using MDTWeb.Service;

namespace MDTWeb.Handlers
{
    /// <summary>
    /// Each method takes the client to call through, so one handler can serve any configured
    /// service address and driver session.
    /// </summary>
    public interface IUserAccountHandler
    {
        /// <summary>
        /// Fetches the account of the driver the given client is logged in as.
        /// </summary>
        Task<UserAccount> GetUserAccountAsync(IMDTWebClient client);

        /// <summary>
        /// Changes the logged-in driver's password to the given one.
        /// </summary>
        /// <returns>A validation error list for the old or new password. If no validation failures occurred, the password change was successful.</returns>
        Task<IEnumerable<PasswordValidationResult>> ChangePasswordAsync(IMDTWebClient client, ChangePasswordModel changePasswordModel);

        /// <summary>
        /// Requests password for the given driver.
        /// </summary>
        Task<RestResponse<Empty>> ForgotPasswordAsync(IMDTWebClient client, string emailAddress);
    }
}
