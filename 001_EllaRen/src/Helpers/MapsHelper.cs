using System.Collections.Generic;
using System.Linq;
using EllaRen.Services.Maps;

namespace EllaRen.Helpers
{
    /// <summary>
    /// The navigation apps the driver can choose, and the names the picker shows for them.
    /// </summary>
    public static class MapsHelper
    {
        /// <summary>
        /// Each app with its display name, in the order the picker lists them.
        /// </summary>
        public static readonly IReadOnlyDictionary<NavigationSoftware, string> NavigationSoftwareOptions = new Dictionary<NavigationSoftware, string>
        {
            { NavigationSoftware.Apple, "Apple Maps" },
            { NavigationSoftware.Google, "Google Maps" },
            { NavigationSoftware.Waze, "Waze" }
        };

        /// <summary>
        /// The display name of the app; null when no app is given.
        /// </summary>
        public static string DisplayStringFromNavigationSoftware(NavigationSoftware? navigationSoftware)
        {
            if (navigationSoftware.HasValue && NavigationSoftwareOptions.TryGetValue(navigationSoftware.Value, out var displayString))
            {
                return displayString;
            }

            return null;
        }

        /// <summary>
        /// The app with that display name; null for any other string.
        /// </summary>
        public static NavigationSoftware? NavigationSoftwareFromString(string displayString)
        {
            var option = NavigationSoftwareOptions.FirstOrDefault(it => it.Value == displayString);
            return option.Value == null ? (NavigationSoftware?)null : option.Key;
        }
    }
}
