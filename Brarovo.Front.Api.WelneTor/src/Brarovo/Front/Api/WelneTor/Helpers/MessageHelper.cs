/*
 * Builds and sends status SMS for a delivery order through Twilio. SendSMSMessage gets the text
 * from GetSMSText, which picks a template by status code in GetSMSTemplate and fills in the pin,
 * robot id and tracking link. It then initialises the Twilio client from settings and creates the
 * message. Any exception along the way is logged rather than thrown, so a failed SMS does not stop
 * the caller.
 */
using System;

using Newtonsoft.Json;

using Brarovo.Front.Api.WelneTor.Models;

using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace Brarovo.Front.Api.WelneTor.Helpers
{
    internal static class MessageHelper
    {
        private const string ADD_PIN_TO_TEXT = "#Pin#";
        private const string ADD_NAME_TO_TEXT = "#Name#";
        private const string ADD_LINK_TO_TEXT = "#Link#";

        internal static string GetSMSText(OrderStatusResponse status)
        {
            // A value missing from the response is filled in as "Unknown"; a placeholder absent
            // from the template is left alone, since Replace then changes nothing.
            var message = GetSMSTemplate(status)
                .Replace(ADD_PIN_TO_TEXT, status.DeliveryPin?.ToString() ?? "Unknown")
                .Replace(ADD_NAME_TO_TEXT, status.RobotId ?? "Unknown")
                .Replace(ADD_LINK_TO_TEXT, status.TrackingUrl ?? "Unknown");

            return message;        
        }

        private static string GetSMSTemplate(OrderStatusResponse status)
        {
            // Only two codes have templates: OrderPickedUp (5) gives the sent text and
            // WaitingDropoff (8) the arrived text. Any other code, for example 9, throws;
            // SendSMSMessage catches and logs that, so no SMS goes out.
            switch (status.StatusCode)
            {
                case (int)ObdetraOrderStatus.OrderPickedUp:
                    return Settings.Default.DeliverySentText;
                case (int)ObdetraOrderStatus.WaitingDropoff:
                    return Settings.Default.DeliveryArrivedText;
                default:
                    throw new NotSupportedException($"SMS for status {status.StatusCode} not supported");
            }
        }

        internal static void SendSMSMessage(string phoneTo, OrderStatusResponse status)
        {
            PluginContext.Log.Info("Function SendSMSMessage start");

            try
            {
                var messageBody = MessageHelper.GetSMSText(status);

                PluginContext.Log.Info("Function SendSMSMessage, messageBody : " + messageBody);

                TwilioClient.Init(Settings.Default.TwillioAccountSid, Settings.Default.TwillioAuthToken);

                var message = MessageResource.Create(
                  body: messageBody ?? "",
                  from: new PhoneNumber(Settings.Default.PhoneFrom ?? ""),
                  to: new PhoneNumber(phoneTo ?? "")
                );

                // Twilio can return a message resource that carries an error instead of throwing.
                // That case is logged as an error here, and the full resource is still logged
                // below.
                if (!string.IsNullOrEmpty(message.ErrorMessage))
                {
                    PluginContext.Log.Error($"message: {message.ErrorMessage}, error_code: {message.ErrorCode}");
                }

                PluginContext.Log.Info("message: " + JsonConvert.SerializeObject(message));
            }
            catch (Exception e)
            {
                PluginContext.Log.Error("SendingSMS, unable to send message, init TwilioClient " + e.Message);
            }

            PluginContext.Log.Info("Function SendSMSMessage end");
        }
    }
}
