/*
 * Posts TransactionData as JSON to the configured service and returns the response body. Field
 * initializers check the URL from settings once for each instance, before the constructor sets the
 * base address, a 30-second timeout and the accept and consumer headers. SendTransactionData logs
 * each stage and turns any failure into an empty string.
 */
using Newtonsoft.Json;
using Brarovo.Front.Api.JalnoFen.Properties;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.JalnoFen
{
    public class TwilioHttpClient
    {
        private const string TRANSACTION = "Transaction/";

        private protected HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// This is evaluated during construction, so an invalid or non-HTTP URL setting makes the
        /// constructor throw PluginSettingsException.
        /// </summary>
        private protected readonly Uri _serverUrl = VerifyUri(Settings.Default.CALVAVEXServiceUrl);

        public TwilioHttpClient()
        {
            PluginContext.Log.InfoFormat("Initializing  TwilioHttpClient http client...");
            _httpClient.BaseAddress = _serverUrl;
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            // A null setting is sent as an empty header value.
            _httpClient.DefaultRequestHeaders.Add("Consumer-Identifier", Settings.Default.CALVAVEXConsumerIdentifire ?? "");
            _httpClient.DefaultRequestHeaders.Add("Consumer-Secret-Key", Settings.Default.CALVAVEXConsumerSecretKey ?? "");

            PluginContext.Log.InfoFormat("TwilioHttpClient initialized");
        }

        public async Task<string> SendTransactionData(TransactionData transactionData)
        {
            PluginContext.Log.Info("SendTransactionData start");
            var data = JsonConvert.SerializeObject(transactionData);
            try
            {
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                // The request URL is the verified base URL with Transaction/ appended; for
                // example, a base path of /api/ becomes /api/Transaction/.
                HttpResponseMessage response = await _httpClient.PostAsync(_serverUrl?.ToString() + TRANSACTION, content);

                if (!response.IsSuccessStatusCode)
                {
                    PluginContext.Log.Error($"IsSuccessStatusCode false: {response.StatusCode}");
                    // The catch below handles this throw, so a caller sees a non-success status
                    // only as an empty string and a log entry.
                    throw new Exception($"{Resources.ResposneStatusCode} {Resources.FalseString}: {response.StatusCode}");
                }

                string responseContent = await response.Content.ReadAsStringAsync();
                PluginContext.Log.Info("responseContent: " + responseContent);
                PluginContext.Log.Info("SendTransactionData end");
                return responseContent;
            }
            catch (Exception e)
            {
                PluginContext.Log.ErrorFormat("An error has occurred while requesting TwilioHttpClient : {0} ", e.Message);
                return string.Empty;
            }
        }

        private static Uri VerifyUri(string uriName)
        {
            // The trailing slash is needed because SendTransactionData joins Transaction/ by
            // string concatenation; without it, /api would become /apiTransaction/.
            if (!uriName.EndsWith("/"))
            {
                uriName += "/";
            }

            // Only absolute http or https URLs pass; relative paths and other schemes fall through
            // to the exception.
            if (Uri.TryCreate(uriName, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                return uri;
            }

            PluginContext.Log.ErrorFormat("Check CALVAVEXTwilioPlugin setting in app.config");
            throw new Brarovo.Front.Api.Exceptions.PluginSettingsException(Brarovo.Front.Api.JalnoFen.Properties.Resources.Check_CALVAVEXTwilioPlugin_setting_in_app_config);
        }
    }
}
