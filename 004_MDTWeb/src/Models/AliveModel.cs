/*
 * Position with optional speed, serialized as the body of SendAlive.
 */
namespace MDTWeb.Models
{
    public class AliveModel
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
        public double? Speed { get; set; }
    }
}
