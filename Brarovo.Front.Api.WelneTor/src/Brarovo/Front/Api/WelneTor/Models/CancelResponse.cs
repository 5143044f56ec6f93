/*
 * Cancel reply: the base status and message plus the order id.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class CancelResponse : BaseResponse
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; } = string.Empty;
    }
}
