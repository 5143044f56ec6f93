/*
 * Models a nested error body: requestError holds serviceException, which carries a messageId and
 * text.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.JalnoFen.Infobip.Models.Errors
{
    /// <summary>
    /// Top-level wrapper, internal unlike its nested classes.
    /// </summary>
    class Error
    {
        [JsonProperty("requestError")]
        public RequestError RequestError { get; set; }
    }

    public class RequestError
    {
        [JsonProperty("serviceException")]
        public ServiceException ServiceException { get; set; }
    }

    public class ServiceException
    {
        [JsonProperty("messageId")]
        public string MessageId { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
