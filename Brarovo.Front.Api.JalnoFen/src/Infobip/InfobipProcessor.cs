/*
 * Turns a phone number and text into an Infobip send request, posts it through InfobipHttpClient
 * and returns the parsed result. MakeSMSRequest builds exactly one message with one destination.
 * The sender address comes from the InfobipSenderAddr setting and is read when each processor is
 * created.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Response;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Request;

namespace Brarovo.Front.Api.JalnoFen.Infobip
{
    internal class InfobipProcessor
    {
        /// <summary>
        /// private protected: visible only to subclasses within this assembly.
        /// </summary>
        private protected readonly InfobipHttpClient _httpClient;
        private protected readonly string _infobipSenderAddr = Properties.Settings.Default.InfobipSenderAddr;

        internal InfobipProcessor()
        {
            _httpClient = new InfobipHttpClient();
        }

        internal SMSInfobipGetResult TrySendSMS(string phoneTo, string messageBody)
        {
            var request = MakeSMSRequest(phoneTo, messageBody);
            return _httpClient.SendSMS(request);
        }

        private SMSInfobipSend MakeSMSRequest(string phoneTo, string messageBody)
        {
            // Message is fully qualified because both imported model namespaces declare a class by
            // that name; this one is the outgoing message shape.
            return new SMSInfobipSend()
            {
                Messages = new System.Collections.Generic.List<Models.Response.Message>(1)
                {
                    new Models.Response.Message()
                    {
                        From = _infobipSenderAddr,
                        Text = messageBody,
                        Destinations = new System.Collections.Generic.List<Destination>(1)
                        {
                            new Destination()
                            {
                                To = phoneTo
                            }
                        }
                    }
                }
            };
        }

    }
}
