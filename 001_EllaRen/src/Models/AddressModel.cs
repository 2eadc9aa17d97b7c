using System.Globalization;
using System.Linq;

namespace EllaRen.Models
{
    /// <summary>
    /// A trip's pick-up or drop-off place: its street address, location name and coordinates.
    /// </summary>
    public class AddressModel
    {
        public AddressModel(string address, string location, double? latitude, double? longitude)
        {
            Address = address;
            Location = location;
            Latitude = latitude;
            Longitude = longitude;
        }

        public string Address { get; }

        public string Location { get; }

        public double? Latitude { get; }

        public double? Longitude { get; }

        /// <summary>
        /// The address and location as shown, e.g. "Main Street 1, Springfield"; blank parts are
        /// left out.
        /// </summary>
        public string Description => GetNavigableAddress();

        /// <summary>
        /// The text a maps app searches for: the address and location joined by a comma, blank
        /// parts left out; empty when both are blank.
        /// </summary>
        public string GetNavigableAddress()
        {
            return string.Join(", ", new[] { Address, Location }.Where(it => !string.IsNullOrWhiteSpace(it)).Select(it => it.Trim()));
        }

        /// <summary>
        /// "latitude,longitude" with a dot as decimal separator, e.g. "52.3702,4.8952"; null when
        /// either is missing.
        /// </summary>
        public string GetCoordinateString()
        {
            if (!Latitude.HasValue || !Longitude.HasValue)
            {
                return null;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Latitude.Value, Longitude.Value);
        }
    }
}
