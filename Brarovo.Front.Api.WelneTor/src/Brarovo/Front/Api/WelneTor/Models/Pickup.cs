/*
 * JSON coordinate pair for a pickup point; the constructor takes longitude first, then latitude.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class Pickup
    {
        public Pickup(double lon, double lat)
        {
            this.Lon = lon;
            this.Lat = lat;
        }

        [JsonProperty("lon")]
        public double Lon { get; set; }

        [JsonProperty("lat")]
        public double Lat { get; set; }
    }
}
