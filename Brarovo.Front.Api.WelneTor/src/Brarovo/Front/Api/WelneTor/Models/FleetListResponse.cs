/*
 * JSON model of a fleet list reply, where each fleet has an id, a name and a webhook address.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class FleetListResponse : BaseResponse
    {
        [JsonProperty("fleets")]
        public IEnumerable<Fleet> Fleets { get; set; }
    }

    public class Fleet
    {
        /// <summary>
        /// The fleet id comes from the JSON field named "_id", not from "fleetId".
        /// </summary>
        [JsonProperty("_id")]
        public string FleetId { get; set; }
        
        [JsonProperty("fleetName")]
        public string FleetName { get; set; }

        [JsonProperty("webhookURL")]
        public string WebhookURL { get; set; }
    }
}
