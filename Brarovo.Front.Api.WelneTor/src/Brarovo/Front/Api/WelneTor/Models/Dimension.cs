/*
 * Parcel size and weight, with every field nullable so that an unset value is null, not 0. Height,
 * length and width are decimals; volume and weight are whole numbers.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class Dimension
    {
        [JsonProperty("height")]
        public double? Height { get; set; }

        [JsonProperty("length")]
        public double? Length { get; set; }

        [JsonProperty("width")]
        public double? Width { get; set; }

        [JsonProperty("volume")]
        public int? Volume { get; set; }

        [JsonProperty("weight")]
        public int? Weight { get; set; }
    }
}
