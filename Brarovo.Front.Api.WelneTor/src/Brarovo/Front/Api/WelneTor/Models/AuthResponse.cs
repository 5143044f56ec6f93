/*
 * Authentication reply that adds a token, its type and an expiry value to BaseResponse. ExpiresIn
 * stays 0 when the JSON omits it.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class AuthResponse : BaseResponse
    {
        [JsonProperty("expiresIn")]
        public int ExpiresIn { get; set; }

        [JsonProperty("tokenType")]
        public string TokenType { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
