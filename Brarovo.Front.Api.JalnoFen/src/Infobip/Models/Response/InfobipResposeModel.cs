/*
 * Serialisation shape of the outgoing send body: a messages array whose entries carry from, text
 * and a destinations list of to numbers. MakeSMSRequest fills exactly one of each.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.JalnoFen.Infobip.Models.Response
{
    public class Destination
    {
        [JsonProperty("to")]
        public string To { get; set; }
    }

    public class Message
    {
        [JsonProperty("destinations")]
        public List<Destination> Destinations { get; set; }
        [JsonProperty("from")]
        public string From { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
    }

    class SMSInfobipSend
    {
        [JsonProperty("messages")]
        public List<Message> Messages { get; set; }
    }
}
