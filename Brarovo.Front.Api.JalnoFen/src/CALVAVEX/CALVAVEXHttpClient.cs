/*
 * Posts order transaction data as JSON to the configured CALVAVEX service and hands back the raw
 * response body. The constructor sets the base address, a 30-second timeout and default headers
 * that every request carries. SendTransactionData serializes a TransactionData, posts it and
 * returns the body text. Any failure is logged and becomes an empty string.
 */
using Newtonsoft.Json;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Brarovo.Front.Api.JalnoFen.Properties;
using Brarovo.Front.Api.JalnoFen.CALVAVEX;
using Brarovo.Front.Api.JalnoFen.Helpers;
using ILogger = Brarovo.Front.Api.ILog;

namespace Brarovo.Front.Api.JalnoFen.CALVAVEX
{
    public class CALVAVEXHttpClient
    {
        #region Поля и свойства
        /// <summary>
        /// One HttpClient per instance, so the default headers set in the constructor apply to
        /// every request sent through it.
        /// </summary>
        private protected HttpClient _httpClient = new HttpClient();
        private protected readonly Uri _serverUrl = MessageHelper.VerifyUri(Settings.Default.CALVAVEXServiceUrl);
        private const string TRANSACTION = "Transaction/";
        #endregion

        #region Конструкторы
        public CALVAVEXHttpClient()
        {
            PluginContext.Log.InfoFormat("Initializing  CALVAVEXHttpClient http client...");
            _httpClient.BaseAddress = _serverUrl;
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            // Both credential headers are always added; a null setting is sent as an empty header
            // value rather than skipped.
            _httpClient.DefaultRequestHeaders.Add("Consumer-Identifier", Settings.Default.CALVAVEXConsumerIdentifire ?? "");
            _httpClient.DefaultRequestHeaders.Add("Consumer-Secret-Key", Settings.Default.CALVAVEXConsumerSecretKey ?? "");
            PluginContext.Log.InfoFormat("CALVAVEXHttpClient initialized");
        }
        #endregion

        #region Методы
        //Транзакции
        public async Task<string> SendTransactionData(TransactionData transactionData)
        {
            PluginContext.Log.Info("SendTransactionData start");
            var json = JsonConvert.SerializeObject(transactionData);

            // The address is the base address string with "Transaction/" appended, so a base
            // ending in a slash yields "<base>/Transaction/". Being absolute, it does not go
            // through BaseAddress resolution.
            try
            {
                // Отправляем POST-запрос
                HttpResponseMessage response = await _httpClient.PostAsync(_serverUrl?.ToString() + TRANSACTION, new StringContent(json, Encoding.UTF8, "application/json"));
                // Проверяем, успешен ли ответ
                if (!response.IsSuccessStatusCode)
                {
                    PluginContext.Log.Error($"IsSuccessStatusCode false: {response.StatusCode}");
                    // This throw is caught by the catch below, so a non-success status reaches the
                    // caller as an empty string, not as an exception.
                    throw new Exception($"{Resources.ResposneStatusCode} {Resources.FalseString}: {response.StatusCode}");
                }

                // Читаем ответ
                var responseContent = await response.Content.ReadAsStringAsync();
                PluginContext.Log.Info("responseContent: " + responseContent);
                PluginContext.Log.Info("SendTransactionData end");

                return responseContent;
            }
            catch (Exception e)
            {
                PluginContext.Log.ErrorFormat("An error has occurred while requesting CALVAVEXHttpClient : {0} ", e.Message);
                // Callers get string.Empty both for a failed request and for a service that
                // answered with an empty body.
                return string.Empty;
            }
        }
        #endregion
    }
}
