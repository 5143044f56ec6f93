/*
 * Deserialisation shapes for a send result: a list of messages, each with its messageId,
 * destination number and a status block. The status block holds id, name, groupId, groupName and
 * description.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brarovo.Front.Api.JalnoFen.Infobip.Models.Request
{
    public class Message
    {
        [JsonProperty("messageId")]
        public string messageId { get; set; }
        [JsonProperty("status")]
        public Status status { get; set; }
        [JsonProperty("to")]
        public string to { get; set; }
    }

    /// <summary>
    /// Type that InfobipProcessor.TrySendSMS returns from InfobipHttpClient.SendSMS.
    /// </summary>
    class SMSInfobipGetResult
    {
        [JsonProperty("messages")]
        public List<Message> Messages { get; set; }
    }

    public class Status
    {
        [JsonProperty("description")]
        public string description { get; set; }
        [JsonProperty("groupId")]
        public int groupId { get; set; }
        [JsonProperty("groupName")]
        public string groupName { get; set; }
        [JsonProperty("id")]
        public int id { get; set; }
        [JsonProperty("name")]
        public string name { get; set; }
    }


}
