/*
 * Holds the URI templates for opening a navigation app. It keeps either one query template shared
 * by addresses and coordinates, or separate templates for each, plus an optional package name.
 */
namespace EllaRen.Services.Maps
{
	public class NavigationUriScheme
	{
		readonly string defaultQueryUri;
		readonly string addressUri;
		readonly string coordinatesUri;
		public string PackageName { get; set; }

		public NavigationUriScheme(string defaultQueryUri)
		{
			this.defaultQueryUri = defaultQueryUri;
			addressUri = null;
			coordinatesUri = null;
		}

		public NavigationUriScheme(string addressUri, string coordinatesUri)
		{
			this.defaultQueryUri = null;
			this.addressUri = addressUri;
			this.coordinatesUri = coordinatesUri;
		}

		public string GetAddressUri()
		{
			// The shared template, when set, takes precedence over the specific one.
			return defaultQueryUri ?? addressUri;
		}

		public string GetCoordinatesUri()
		{
			return defaultQueryUri ?? coordinatesUri;
		}
    }
}
