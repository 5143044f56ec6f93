/*
 * Sends SMS through whichever provider the settings name, and runs a background loop for delayed
 * second messages. SendSecondMessages polls the shared Storage every five minutes and asks
 * TimeHelper which stored clients are due. It sends each due client's stored text through
 * SendSMSMessage, then marks that client as sent in storage. The other helpers fill settings
 * templates by replacing placeholder tokens, and check the configured service address.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.JalnoFen.EngageX;
using Brarovo.Front.Api.JalnoFen.Storage;
using Brarovo.Front.Api.JalnoFen.Enums;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Request;
using Brarovo.Front.Api.JalnoFen.Infobip;

namespace Brarovo.Front.Api.JalnoFen.Helpers
{
    static class MessageHelper
    {
        /// <summary>
        /// Read once from SendSecondSMS when the class is first touched. The field is mutable, so
        /// setting it to false stops the polling loop once its current delay ends.
        /// </summary>
        internal static bool IsStartSendSecondMessages = GetIsStartSendSecondMessages();
        /// <summary>
        /// Internal, so other code in the assembly reaches this same storage instance.
        /// </summary>
        internal static readonly Storage.Storage Storage = new Storage.Storage();

        #region const
        private const string ADD_NUMBER_TO_READY_TEXT = "#OrderNumber#";
        private const string ADD_COUNTRY_TO_URL = "#CountryCode#";
        private const string ADD_LINK_TO_SECOND_TEXT = "#Link#";
        private const string ADD_GUID_TO_URL = "#GUID#";
        /// <summary>
        /// JSON property that holds the short GUID in the response parsed by
        /// GenerateMessageWithLinkAndGuid.
        /// </summary>
        private const string PROPERTY_NAME = "Value";
        private const int MESSAGE_WAITING_TIME = 5;
        /// <summary>
        /// One processor per provider, created once and reused for every send.
        /// </summary>
        private static readonly EngageXProcessor _engageXprocessor = new EngageXProcessor();
        private static readonly InfobipProcessor _infobipProcessor = new InfobipProcessor();
        #endregion
        /// <summary>
        /// Returns at once if the setting was off. The flag is checked only after each five-minute
        /// delay, so due clients are sent only at pass boundaries.
        /// </summary>
        internal static async Task SendSecondMessages()
        {
            while(IsStartSendSecondMessages)
            {
                var clientsList = Storage.TryGetAllClientForSendingMessages();
                foreach (var client in clientsList)
                {
                    if (TimeHelper.IsTimeToSendMessage(client))
                    {
                        // Resolves to the private ClientEntity overload. The send is synchronous,
                        // so a slow provider holds up the rest of the pass.
                        SendSecondMessages(client);
                    }
                }
                await Task.Delay(TimeSpan.FromMinutes(MESSAGE_WAITING_TIME));
            }
        }

        /// <summary>
        /// Expects response to be a JSON object with a Value property, whose text becomes the GUID.
        /// The URL template gets the country code and GUID, and the finished link then replaces
        /// #Link# in the message text. For example, a template ending "#CountryCode#/#GUID#" with
        /// country "de" and Value "ab12" gives a link ending "de/ab12".
        /// </summary>
        internal static string GenerateMessageWithLinkAndGuid(string response)
        {
            PluginContext.Log.Info($"GenerateMessageWithLinkAndGuid start");
            var jObj                   = JObject.Parse(response);
            var shortGuid              = jObj[PROPERTY_NAME].ToString();
            var Text                   = Properties.Settings.Default.CALVAVEXLinkMessageText;
            var inviteLink             = Properties.Settings.Default.InvitationUrl;            
            inviteLink                 = inviteLink.Replace(ADD_COUNTRY_TO_URL, Properties.Settings.Default.CountryCode);
            inviteLink                 = inviteLink.Replace(ADD_GUID_TO_URL, shortGuid);
            Text                       = Text.Replace(ADD_LINK_TO_SECOND_TEXT, inviteLink);
            PluginContext.Log.Info($"DelayedMessageText: {Text}");
            PluginContext.Log.Info($"GenerateMessageWithLinkAndGuid end");
            return Text;
        }

        internal static string GetSMSText(string orderNumber)
        {
            // Every #OrderNumber# token in OrderReadyText becomes orderNumber.
            return Properties.Settings.Default.OrderReadyText.Replace(ADD_NUMBER_TO_READY_TEXT, orderNumber);
        }

        internal static void SendSMSMessage(string phoneTo, string messageBody)
        {
            PluginContext.Log.Info($"Function SendSMSMessage start, messageBody : {messageBody}");
            // The parse result isn't checked. A failed case-insensitive parse leaves
            // default(Providers), so the branch taken then depends on which member has the value
            // zero.
            Enum.TryParse(Properties.Settings.Default.SmsProvider, true, out Providers currentProvider);
            // Each case catches and logs provider failures. Callers only see an exception when the
            // setting names none of the three providers.
            switch (currentProvider)
            {
                case Providers.EngageX:
                    {
                        try
                        {
                            PluginContext.Log.Info($"Using EngageX to send SMS");
                            _engageXprocessor.TrySendSMS(phoneTo, messageBody);
                        }
                        catch (Exception e)
                        {
                            PluginContext.Log.Error($"Error while sending SMS message via EngageX: {e.Message}");
                        }
                        break;
                    }
                case Providers.Twillio:
                    {
                        try
                        {
                            PluginContext.Log.Info($"Using Twillio to send SMS");
                            // Credentials are set on the static client on every call, before the
                            // synchronous create request.
                            TwilioClient.Init(Properties.Settings.Default.TwillioAccountSid, Properties.Settings.Default.TwillioAuthToken);
                            var message = MessageResource.Create(
                            to: new PhoneNumber($"{phoneTo}"),
                            from: new PhoneNumber($"{Properties.Settings.Default.PhoneFrom}"),
                            body: $"{messageBody}");
                            // A created message can still carry an error text and code; these are
                            // logged as errors before the whole resource is logged.
                            if(!string.IsNullOrEmpty(message.ErrorMessage))
                            {
                                PluginContext.Log.Error($"message: {message.ErrorMessage}, error_code: {message.ErrorCode}");
                            }
                            PluginContext.Log.Info($"message: {JsonConvert.SerializeObject(message)}");
                        }
                        catch (Exception e)
                        {
                            PluginContext.Log.Error($"SendingSMS, unable to send message, init TwilioClient {e.Message}");
                        }
                        break;
                    }
                case Providers.Infobip:
                    PluginContext.Log.Info($"Using Infobip to send SMS");
                    try
                    {
                        // The result returned by the Infobip client is discarded here.
                        _infobipProcessor.TrySendSMS(phoneTo, messageBody);
                    }
                    catch (Exception e)
                    {
                        PluginContext.Log.Error($"Error while sending SMS message via Infobip: {e.Message}");
                    }
                    break;
                default:
                    {
                        throw new PluginSettingsException("Setting SelectedSmsProvider is not set  correct in app.config");
                    }
            }
            PluginContext.Log.Info($"Function SendSMSMessage end");
        }

        /// <summary>
        /// SendSMSMessage logs rather than throws on provider errors, so the flag is set and stored
        /// even when delivery failed. An unknown-provider exception leaves the client unmarked for
        /// the next pass.
        /// </summary>
        private static void SendSecondMessages(ClientEntity client)
        {
            SendSMSMessage(client.Phone, client.Message);
            client.IsSecondSend = true;
            Storage.Update(client);
        }

        /// <summary>
        /// Runs during static initialisation, so the log shows the setting's value the first time
        /// the class is used.
        /// </summary>
        private static bool GetIsStartSendSecondMessages()
        {
            PluginContext.Log.Info($"Function GetIsStartSendSecondMessages :: Settings.Default.SendSecondSMS is: {Properties.Settings.Default.SendSecondSMS}");
            return Properties.Settings.Default.SendSecondSMS;
        }

        /// <summary>
        /// Appends a trailing slash, so a value ending "/api" comes back ending "/api/". Relative
        /// values and schemes other than http or https are logged and raise
        /// PluginSettingsException.
        /// </summary>
        internal static Uri VerifyUri(string uriName)
        {
            if (!uriName.EndsWith(@"/"))
            {
                uriName += @"/";
            }

            if (Uri.TryCreate(uriName, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                return uri;
            }

            PluginContext.Log.ErrorFormat($"Check CALVAVEXServiceUrl setting in app.config");
            throw new PluginSettingsException(Properties.Resources.Check_CALVAVEXServiceUrl_setting_in_app_config);

        }
    }
}
