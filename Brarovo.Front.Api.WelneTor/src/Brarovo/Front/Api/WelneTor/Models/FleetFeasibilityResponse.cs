/*
 * JSON model of a fleet's feasibility reply: order and fleet ids plus optional pickup and delivery
 * estimates. It also has a copy constructor that duplicates these four values.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class FleetFeasibilityResponse : BaseResponse
    {
        public FleetFeasibilityResponse()
        {
        }

        public FleetFeasibilityResponse(FleetFeasibilityResponse fleetFeasibilityResponse)
        {
            // The null-conditional reads make a null source yield an object whose properties are
            // all null.
            this.OrderId = fleetFeasibilityResponse?.OrderId;
            this.FleetId = fleetFeasibilityResponse?.FleetId;
            this.EstimatedDelivery = fleetFeasibilityResponse?.EstimatedDelivery;
            this.EstimatedPickup = fleetFeasibilityResponse?.EstimatedPickup;
        }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("fleetId")]
        public string FleetId { get; set; }

        /// <summary>
        /// Nullable, so an estimate that is absent from the JSON stays null rather than becoming 0.
        /// </summary>
        [JsonProperty("estimatedDelivery")]
        public int? EstimatedDelivery { get; set; }

        [JsonProperty("estimatedPickup")]
        public int? EstimatedPickup { get; set; }
    }
}
