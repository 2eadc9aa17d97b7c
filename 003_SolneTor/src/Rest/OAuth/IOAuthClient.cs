/*
 * Declares one operation: requesting an access token from a token URI with username and password.
 */
namespace SolneTor.Rest.OAuth
{
    using System;
    using System.Threading.Tasks;

    using SolneTor.Models;

    public interface IOAuthClient
    {
        Task<RestResponse<AccessTokenModel>> NewAccessTokenRequest(Uri tokenUri, string username, string password);
    }
}
