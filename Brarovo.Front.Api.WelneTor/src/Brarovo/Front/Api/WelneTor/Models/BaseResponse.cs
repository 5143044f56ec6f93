/*
 * Status and message shared by every reply type. Both start as empty strings, and are null only
 * when the JSON sends null.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class BaseResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; } = string.Empty;

        [JsonProperty("message")]
        public string Message { get; set; } = string.Empty;
        public BaseResponse()
        {
        }
    }
}
