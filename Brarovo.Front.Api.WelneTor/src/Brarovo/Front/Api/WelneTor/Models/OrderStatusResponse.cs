/*
 * JSON model of an order status reply. DeliveryOrderHelper stores it serialized in the order's
 * external data and compares it with the previous reply to decide whether to write.
 */
using System;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class OrderStatusResponse : BaseResponse
    {
        [JsonProperty("cabinId")]
        public string CabinId { get; set; }

        [JsonProperty("robotId")]
        public string RobotId { get; set; }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("orderStatus")]
        public string OrderStatus { get; set; }

        /// <summary>
        /// A plain int, so a reply without this field deserializes to 0.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        [JsonProperty("fleetId")]
        public string FleetId { get; set; }

        [JsonProperty("pickupPin")]
        public string PickupPin { get; set; }

        [JsonProperty("deliveryPin")]
        public string DeliveryPin { get; set; }

        [JsonProperty("estimatedDelivery")]
        public int? EstimatedDelivery { get; set; }
        
        [JsonProperty("estimatedPickup")]
        public int? EstimatedPickup { get; set; }

        /// <summary>
        /// The coordinates are non-nullable doubles, so missing values become 0 rather than null.
        /// </summary>
        [JsonProperty("currentLat")]
        public double CurrentLat { get; set; }

        [JsonProperty("currentLon")]
        public double CurrentLon { get; set; }
        
        [JsonProperty("trackingUrl")]
        public string TrackingUrl { get; set; }

        /// <summary>
        /// A reply without this field leaves it at default(DateTime).
        /// </summary>
        [JsonProperty("lastUpdate")]
        public DateTime LastUpdate { get; set; }
    }
}
