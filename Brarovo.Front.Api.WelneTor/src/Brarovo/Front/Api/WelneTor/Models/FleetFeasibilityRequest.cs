/*
 * Request used for each fleet feasibility check, and copied into BookingRequest for booking. It
 * names the order and the fleet, the pickup and delivery points, and two timeouts.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class FleetFeasibilityRequest
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; } = string.Empty;

        [JsonProperty("fleetId")]
        public string FleetId { get; set; } = string.Empty;

        [JsonProperty("orderInfo")]
        public OrderInfo OrderInfo { get; set; }

        [JsonProperty("pickup")]
        public Pickup Pickup { get; set; }
        
        [JsonProperty("delivery")]       
        public Delivery Delivery { get; set; }

        /// <summary>
        /// Both timeouts are 0 unless they are set.
        /// </summary>
        [JsonProperty("pickupTimeout")]        
        public int PickupTimeout { get; set; } = 0;

        [JsonProperty("deliveryTimeout")]        
        public int DeliveryTimeout { get; set; } = 0;

        public FleetFeasibilityRequest()
        {

        }

        /// <summary>
        /// Copies each field from the source and is used by BookingRequest. The Delivery object is
        /// shared with the source, not cloned. A null source throws NullReferenceException.
        /// </summary>
        public FleetFeasibilityRequest(FleetFeasibilityRequest fleetFeasibilityRequest)
        {
            OrderId = fleetFeasibilityRequest.OrderId;
            FleetId = fleetFeasibilityRequest.FleetId;
            OrderInfo = fleetFeasibilityRequest.OrderInfo;
            Pickup = fleetFeasibilityRequest.Pickup;
            Delivery = fleetFeasibilityRequest.Delivery;
            PickupTimeout = fleetFeasibilityRequest.PickupTimeout;
            DeliveryTimeout = fleetFeasibilityRequest.DeliveryTimeout;
        }
    }
}
