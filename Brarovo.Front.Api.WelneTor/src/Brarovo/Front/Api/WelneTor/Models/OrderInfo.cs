/*
 * JSON request part that carries a single dimension object under "dimension".
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class OrderInfo
    {
        public OrderInfo(Dimension dimension)
        {
            this.Dimension = dimension;
        }

        [JsonProperty("dimension")]
        public Dimension Dimension { get; set; }
    }
}
