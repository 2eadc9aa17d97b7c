/*
 * Converts between objects and JSON text with Newtonsoft's JsonConvert, applying one settings
 * object to every call. The Try methods wrap the throwing ones and turn a JsonException into a
 * false result, leaving the out value at its default.
 */
using Newtonsoft.Json;

namespace SolneTor.Parsing.Json
{
    using System.Net.Http;

    /// <summary>
    /// A parser that is able to convert JSON text in and out of an object.
    /// </summary>
    public class DefaultJsonParser : IObjectParser
    {
        private readonly JsonSerializerSettings settings;

        public DefaultJsonParser()
        {
            // A fresh JsonSerializerSettings keeps Newtonsoft's default serialization behaviour.
            settings = new JsonSerializerSettings();
        }

        public DefaultJsonParser(JsonSerializerSettings settings)
        {
            this.settings = settings;
        }

        /// <inheritdoc />
        public T FromString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <inheritdoc />
        public object FromString(string json)
        {
            return JsonConvert.DeserializeObject(json, settings);
        }

        /// <inheritdoc />
        public string ToString(object entity)
        {
            return JsonConvert.SerializeObject(entity, settings);
        }

        /// <inheritdoc />
        public bool TryFromString<T>(string json, out T parsedObject)
        {
            // Assigned before the try so the out value is default(T) when parsing fails, for
            // example null for a class or 0 for int.
            parsedObject = default(T);

            // Only JsonException is caught; any other exception from deserializing reaches the
            // caller.
            try
            {
                parsedObject = FromString<T>(json);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public bool TryFromString(string json, out object parsedObject)
        {
            parsedObject = null;

            try
            {
                parsedObject = FromString(json);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public bool TryToString(object entity, out string parsedString)
        {
            parsedString = null;

            // As with the parsing methods, only JsonException maps to false, and parsedString
            // stays null in that case.
            try
            {
                parsedString = this.ToString(entity);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
