/*
 * JSON request body holding only the order id whose status is wanted.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class OrderStatusRequest
    {
        public OrderStatusRequest(string orderId)
        {
            this.OrderId = orderId;
        }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }
    }
}
