/*
 * Sends SMS messages through the Infobip HTTP API. The constructor checks the login settings and
 * builds one HttpClient whose default headers carry either API-key or Basic authentication.
 * SendSMS serializes the request, blocks on the shared SendAsync helper and deserializes the
 * reply. SendAsync sends to the base address plus a relative path and hands the response to
 * ValidateResultAndThrow, which accepts only 200 OK. Every failure leaves as an
 * ExternalOperationFailedException.
 */
using Newtonsoft.Json;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.JalnoFen.Helpers;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Errors;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Request;
using Brarovo.Front.Api.JalnoFen.Infobip.Models.Response;
using Brarovo.Front.Api.JalnoFen.Properties;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.JalnoFen.Infobip
{
    internal class InfobipHttpClient
    {
        #region Поля и свойства
        /// <summary>
        /// Built once in the constructor; all requests share its base address, timeout and
        /// authentication header.
        /// </summary>
        private protected HttpClient _httpClient;
        private protected readonly Uri _serverInfobipUrl = MessageHelper.VerifyUri(Settings.Default.InfobipServiceUrl);
        private protected readonly string _login = Settings.Default.InfobipLogin;
        private protected readonly string _password = Settings.Default.InfobipPassword;
        private protected readonly string _ApiKey = Settings.Default.APIKeyInfobip;
        /// <summary>
        /// Picks the authentication scheme in the constructor: true sends the API key, false sends
        /// Basic credentials.
        /// </summary>
        private protected readonly bool _UseApiKey = Settings.Default.APIKeyAuthenticationInfobip;
        #endregion

        #region Конструкторы
        internal InfobipHttpClient()
        {
            PluginContext.Log.InfoFormat("Initializing InfobipHttpClient http client...");
            // Login and password are required even when API-key authentication is chosen, because
            // these checks run before the scheme is picked.
            if (string.IsNullOrEmpty(_login))
            {
                throw new PluginSettingsException($"InfobipLogin setting is not set in app.config");
            }

            if (string.IsNullOrEmpty(_password))
            {
                throw new PluginSettingsException($"InfobipPassword setting is not set in app.config");
            }

            _httpClient = new HttpClient
            {
                BaseAddress = _serverInfobipUrl,
                Timeout = TimeSpan.FromSeconds(30)
            };

            if (_UseApiKey)
            {
                // API-key mode sets the header to "App <key>" and asks for JSON responses; Basic
                // mode below adds no Accept header.
                _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("App", _ApiKey);
                _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            }
            else
            {
                // Basic credentials are "login:password" encoded as UTF-8 and then Base64; for
                // example "user:pw" becomes "dXNlcjpwdw==".
                var authorization = _login + ":" + _password;
                var encoding = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authorization));
                _httpClient.DefaultRequestHeaders.Add("Authorization", "Basic " + encoding);
            }

            PluginContext.Log.InfoFormat("InfobipHttpClient initialized");
        }
        #endregion

        #region Методы
        //СМС
        internal SMSInfobipGetResult SendSMS(SMSInfobipSend request)
        {
            PluginContext.Log.Info("SendSMS start");
            var message = JsonConvert.SerializeObject(request);
            PluginContext.Log.Info("Infobip request message (SMSInfobipSend): " + message);
            // Blocks the calling thread on the async helper through Result, so a failure inside it
            // surfaces wrapped in an AggregateException.
            var result = SendAsync("sms/2/text/advanced", HttpMethod.Post, message).Result;
            var responseGetResult = JsonConvert.DeserializeObject<SMSInfobipGetResult>(result);
            PluginContext.Log.Info("Infobip response message (SMSInfobipGetResult): " + result);
            PluginContext.Log.Info("SendSMS finish");
            return responseGetResult;
        }
        #endregion

        #region Private members
        // Общий метод для отправки запросов к Infobip API
        private async Task<string> SendAsync(string url, HttpMethod method, string content = null)
        {
            try
            {
                // The full address is the base address string plus the relative path, such as
                // "sms/2/text/advanced". The configured base therefore needs a trailing slash for
                // the two to join.
                HttpRequestMessage request = new HttpRequestMessage(method, _httpClient.BaseAddress.ToString() + url);

                if (content != null)
                {
                    request.Content = new StringContent(content, System.Text.Encoding.UTF8, "application/json");
                }

                HttpResponseMessage response = await _httpClient.SendAsync(request);
                // The status check runs inside the try, so its ExternalOperationFailedException is
                // caught below and wrapped again with the same message text.
                ValidateResultAndThrow(response);
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                PluginContext.Log.ErrorFormat("An error has occurred while requesting Infobip API: {0} ", ex.Message + Environment.NewLine + ex.InnerException?.Message);
                // Network errors, timeouts and status errors all leave as this exception type. Its
                // text is the message, a line break, then the inner exception's message, or
                // nothing when there is no inner exception.
                throw new ExternalOperationFailedException(ex.Message + Environment.NewLine + ex.InnerException?.Message);
            }
        }

        private void ValidateResultAndThrow(HttpResponseMessage response)
        {
            if (response == null)
            {
                throw new ExternalOperationFailedException($"Empty response received");
            }

            // Only 200 OK passes. Other success codes such as 201 or 204 fall to the default
            // branch and throw with the reason phrase.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    break;
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                case HttpStatusCode.InternalServerError:
                    // The exception thrown with the parsed error text is caught by the catch just
                    // below, so callers always get the generic message holding the request's method
                    // and address (not its headers, which carry the credentials) and that text.
                    try
                    {
                        // A body that is not valid JSON for Error also throws here and ends up in
                        // the same catch.
                        var error = JsonConvert.DeserializeObject<Error>(response.Content.ReadAsStringAsync().Result);
                        throw new ExternalOperationFailedException(error?.RequestError?.ServiceException?.Text);
                    }
                    catch (Exception ex)
                    {
                        PluginContext.Log.ErrorFormat("An error has occurred while requesting Infobip API: {0}", ex.Message + Environment.NewLine + ex.InnerException?.Message);
                        throw new ExternalOperationFailedException
                            ($"An error has occurred while requesting Infobip API: {response.RequestMessage?.Method} {response.RequestMessage?.RequestUri}, {ex.Message + Environment.NewLine + ex.InnerException?.Message}");
                    }
                default:
                    // Codes not listed, such as 404 or 503, are reported by their reason phrase
                    // alone; the error body is not read.
                    throw new ExternalOperationFailedException(response.ReasonPhrase);
            }
        }
        #endregion
    }
}
