/*
 * Sends one SMS over HTTP: the number and text go out as a JSON object with fields to and text,
 * posted to a URL that is checked when the instance is built. The raw response body is returned on
 * a success status, and any other status throws ExternalOperationFailedException. Both bodies are
 * written to the plug-in log.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.JalnoFen.Properties;

namespace Brarovo.Front.Api.JalnoFen.EngageX
{
    /// <summary>
    /// Posts one text for one number to the EngageX service named by the EngageXServiceUrl setting.
    /// </summary>
    internal class EngageXProcessor
    {
        private protected readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Evaluated at construction, so a missing, relative or non-HTTP(S) setting throws
        /// PluginSettingsException before any send.
        /// </summary>
        private protected readonly Uri _serverUrl = VerifyUri(Settings.Default.EngageXServiceUrl);

        internal string TrySendSMS(string phoneTo, string messageBody)
        {
            var request = JsonConvert.SerializeObject(new { to = phoneTo, text = messageBody });
            PluginContext.Log.Info("EngageX request message: " + request);
            // .Result blocks the caller until the reply arrives; a timeout or network failure
            // surfaces as an AggregateException.
            var response = _httpClient.PostAsync(_serverUrl, new StringContent(request, Encoding.UTF8, "application/json")).Result;
            var result = response.Content.ReadAsStringAsync().Result;
            PluginContext.Log.Info("EngageX response message: " + result);
            if (!response.IsSuccessStatusCode)
            {
                throw new ExternalOperationFailedException($"{Resources.ResposneStatusCode} {Resources.FalseString}: {response.StatusCode}");
            }
            return result;
        }

        private static Uri VerifyUri(string uriName)
        {
            if (Uri.TryCreate(uriName, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                return uri;
            }

            PluginContext.Log.ErrorFormat("Check EngageXServiceUrl setting in app.config");
            throw new PluginSettingsException(Resources.Check_EngageXServiceUrl_setting_in_app_config);
        }
    }
}
