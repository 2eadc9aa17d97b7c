/*
 * Coordinate pair sent as the JSON body of StartShift and StopShift.
 */
namespace MDTWeb.Models
{
    public class LatLngModel
    {
        public double Lat { get; set; }
        public double Lng { get; set; }

        public LatLngModel(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }
    }
}
