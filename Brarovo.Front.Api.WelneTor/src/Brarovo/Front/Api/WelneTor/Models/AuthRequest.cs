/*
 * Authentication body that Newtonsoft.Json serializes as "username" and "password". The
 * constructor sets both values.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Models
{
    public class AuthRequest
    {
        [JsonProperty("username")]
        public string UserName { get; set; } = string.Empty;

        [JsonProperty("password")]
        public string Password { get; set; } = string.Empty;

        public AuthRequest(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
