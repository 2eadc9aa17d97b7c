namespace SolneTor.Parsing
{
    /// <summary>
    /// A parser that is able to convert string into a object and vice versa.
    /// </summary>
    public interface IObjectParser
    {
        /// <summary>
        /// Parses the the given string into an object of type T.
        /// </summary>
        /// <typeparam name="T">The tpme of the object to return.</typeparam>
        /// <param name="parseString">The string to parse.</param>
        /// <returns>The parsed object.</returns>
        T FromString<T>(string parseString);

        /// <summary>
        /// Parses the given string into an object.
        /// </summary>
        /// <param name="parseString">The string to parse.</param>
        /// <returns>the parsed object.</returns>
        /// <exception cref="System.ArgumentNullException">When <paramref name="parseString"/> is null</exception>
        object FromString(string parseString);

        /// <summary>
        /// Parses the given object into a string.
        /// </summary>
        /// <param name="entity">The object to parse.</param>
        /// <returns>The object represented as a string.</returns>
        string ToString(object entity);

        /// <summary>
        /// Try to parses the the given string into an object of type T.
        /// </summary>
        /// <typeparam name="T">The tpme of the object to return.</typeparam>
        /// <param name="parseString">The string to parse.</param>
        /// <param name="parsedObject">The parsed object.</param>
        /// <returns>True it the string could be parsed into an object of the given type, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">When <paramref name="parseString"/> is null</exception>
        bool TryFromString<T>(string parseString, out T parsedObject);

        /// <summary>
        /// Try to parses the given string into an object.
        /// </summary>
        /// <param name="parseString">The string to parse.</param>
        /// <param name="parsedObject">The parsed object.</param>
        /// <returns>True it the object could be parsed, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">When <paramref name="parseString"/> is null</exception>
        bool TryFromString(string parseString, out object parsedObject);

        /// <summary>
        /// Try to parse the given object into a string.
        /// </summary>
        /// <param name="entity">The object to parse.</param>
        /// <param name="parsedString">The object represented as a string.</param>
        /// <returns>True it the string could be created from the given object, otherwise false.</returns>
        bool TryToString(object entity, out string parsedString);
    }
}
