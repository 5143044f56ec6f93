/*
 * Delivery point given as longitude and latitude. The constructor takes lon before lat, and they
 * serialize as "lon" and "lat".
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class Delivery
    {
        public Delivery(double lon, double lat)
        {
            Lon = lon;
            Lat = lat;
        }

        [JsonProperty("lon")]
        public double Lon { get; set; }

        [JsonProperty("lat")]
        public double Lat { get; set; }
    }
}
