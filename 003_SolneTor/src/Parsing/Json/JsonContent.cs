/*
 * Wraps a value so it can be sent as an HTTP body: ToStringContent serializes it with a
 * default-settings DefaultJsonParser into UTF-8 StringContent labelled application/json.
 */
using SolneTor.Parsing;
using SolneTor.Parsing.Json;

namespace SolneTor.Parsing.Json
{
    using System.Text;
    using System.Net.Http;

    public class JsonContent<T>
    {
        private readonly IObjectParser jsonParser;
        private readonly T content;

        public JsonContent(T content)
        {
            this.jsonParser = new DefaultJsonParser();
            this.content = content;
        }

        public StringContent ToStringContent()
        {
            return new StringContent(jsonParser.ToString(content), Encoding.UTF8, "application/json");
        }
    }
}
