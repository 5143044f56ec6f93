/*
 * Cancel body holding only the order id, which is serialized as "orderId".
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class CancelRequest
    {
        public CancelRequest(string orderId)
        {
            OrderId = orderId;
        }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }
    }
}
