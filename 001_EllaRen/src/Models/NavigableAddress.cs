namespace EllaRen.Models
{
    /// <summary>
    /// An address a maps app can navigate to, with its coordinates when known.
    /// </summary>
    public class NavigableAddress
    {
        public NavigableAddress(string address, string coordinates)
        {
            Address = address;
            Coordinates = coordinates;
        }

        public string Address { get; }

        /// <summary>
        /// "latitude,longitude", or null when the address has no coordinates.
        /// </summary>
        public string Coordinates { get; }

        public bool HasCoordinates => !string.IsNullOrWhiteSpace(Coordinates);

        public override string ToString() => Address;
    }
}
