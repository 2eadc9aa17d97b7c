namespace EllaRen.Common
{
    /// <summary>
    /// A text in its singular and plural form, picked by a count.
    /// </summary>
    public class QuantityString
    {
        public string OneString { get; set; }

        public string PluralString { get; set; }

        /// <summary>
        /// OneString for exactly one, PluralString for any other count, 0 included. A form that
        /// holds {0} gets the count filled in.
        /// </summary>
        public string GetStringForQuantity(int quantity)
        {
            var format = quantity == 1 ? OneString : PluralString;
            return format == null ? null : string.Format(format, quantity);
        }
    }
}
