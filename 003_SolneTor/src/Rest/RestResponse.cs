/*
 * Carries a reply's status code, headers and either parsed content or an error message; HasError
 * marks any status outside 200 to 299.
 */
namespace SolneTor.Rest
{
    using System.Collections.Generic;

    public class RestResponse<T>
    {
        /// <summary>
        /// For example 200 and 299 are successes, while 199, 300 and 404 are errors.
        /// </summary>
        public bool HasError => this.StatusCode < 200 || !(this.StatusCode < 300);

        public int StatusCode { get; private set; }

        public string ErrorMessage { get; private set; }

        public T Content { get; private set; }

        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; private set; }

        public RestResponse(T content, int statusCode, IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers = null)
        {
            this.Content = content;
            this.StatusCode = statusCode;
            this.Headers = headers;
        }

        /// <summary>
        /// Content is left at default(T), such as null for a reference type.
        /// </summary>
        public RestResponse(int statusCode, IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers, string errorMessage)
            : this(default(T), statusCode, headers)
        {
            this.ErrorMessage = errorMessage;
        }
    }

    public class Empty
    {
    }
}
