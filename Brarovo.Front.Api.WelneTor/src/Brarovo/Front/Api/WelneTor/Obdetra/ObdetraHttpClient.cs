/*
 * Wraps the Obdetra HTTP API for the plugin: each public method turns a request model into JSON,
 * posts or gets it on a fixed relative path, turns the JSON body back into a response model and
 * throws if its Status is not accepted. Every call goes through SendAsync, which builds the
 * absolute URL from the shared HttpClient base address and wraps any transport failure in
 * ExternalOperationFailedException. ValidateResultAndThrow then decides, per response type, which
 * status codes count as success, and GetMessage turns a rejected status into readable text. The
 * server URL and API key come from the settings when an instance is constructed.
 */
using Newtonsoft.Json;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.WelneTor.Models;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Environment = System.Environment;
using Properties = Brarovo.Front.Api.WelneTor.Properties;

namespace Brarovo.Front.Api.WelneTor.Obdetra
{
    /// <summary>
    /// Клиент для запросов к API Obdetra
    /// </summary>
    internal class ObdetraHttpClient
    {
        /// <summary>
        /// Http клиент
        /// </summary>
        private protected HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Адрес сервера Obdetra 
        /// </summary>
        private protected readonly Uri _serverUrl = VerifyUri(Settings.Default.ObdetraServerURL);

        /// <summary>
        /// APIKey Obdetra
        /// </summary>
        private protected readonly string _apiKey = Settings.Default.APIKey;

        /// <summary>
        /// Field initializers run before this body, so an invalid server URL fails in VerifyUri
        /// before the API key is checked. Either failure stops construction with
        /// PluginSettingsException.
        /// </summary>
        internal ObdetraHttpClient()
        {
            PluginContext.Log.InfoFormat("Initializing  WelneTor http client...");
            if (string.IsNullOrEmpty(_apiKey))
            {
                throw new PluginSettingsException("APIKey setting is not set in app.config");
            }

            // A request that exceeds 30 seconds is cancelled by HttpClient; the exception reaches
            // the catch in SendAsync and is rethrown as ExternalOperationFailedException.
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json; charset=utf-8");
            _httpClient.BaseAddress = _serverUrl;
            // The key travels as a default header, so it is sent on every request made through
            // this client and is never repeated in the request bodies.
            _httpClient.DefaultRequestHeaders.Add("x-api-key", _apiKey);
            PluginContext.Log.InfoFormat("WelneTor http client initialized");
        }

        /// <summary>
        /// Получить список доступных Скаутов
        /// </summary>
        internal FleetListResponse GetFleetList()
        {
            PluginContext.Log.Info("GetFleetList start");

            // Blocking on Result makes the method synchronous; an exception thrown inside
            // SendAsync reaches the caller wrapped in AggregateException.
            string apiResponse = SendAsync("fleet/list", HttpMethod.Get).Result;
            FleetListResponse deserializedResponse = JsonConvert.DeserializeObject<FleetListResponse>(apiResponse);

            PluginContext.Log.Info("Response :: " + apiResponse);
            // For this type only status A200 is accepted, so any other code raises
            // ExternalOperationFailedException even though the body parsed.
            ValidateResultAndThrow(deserializedResponse);
            PluginContext.Log.Info("GetFleetList finish");
            return deserializedResponse;
        }

        /// <summary>
        /// Проверка наличия свободных скаутов в зоне доставки
        /// </summary>
        internal FleetFeasibilityResponse GetFleetFeasibility(FleetFeasibilityRequest fleetFeasibilityRequest)
        {
            PluginContext.Log.Info("GetFleetFeasibility start");

            var requestContent = JsonConvert.SerializeObject(fleetFeasibilityRequest);
            PluginContext.Log.Info("Request :: " + requestContent);

            string apiResponse = SendAsync("order/feasibility", HttpMethod.Post, requestContent).Result;
            FleetFeasibilityResponse deserializedResponse = JsonConvert.DeserializeObject<FleetFeasibilityResponse>(apiResponse);

            PluginContext.Log.Info("Response :: " + apiResponse);
            // Feasibility also accepts E409, so the caller gets that response back and must read
            // its Status itself.
            ValidateResultAndThrow(deserializedResponse);
            PluginContext.Log.Info("GetFleetFeasibility finish");
            return deserializedResponse;
        }

        /// <summary>
        /// Бронирование Скаута
        /// </summary>
        /// <param name="bookingRequest">Запрос на бронирование</param>
        internal BookingResponse MakeBooking(BookingRequest bookingRequest)
        {
            PluginContext.Log.Info("MakeBooking start");

            var requestContent = JsonConvert.SerializeObject(bookingRequest);
            PluginContext.Log.Info("Request :: " + requestContent);

            string apiResponse = SendAsync("order/booking", HttpMethod.Post, requestContent).Result;
            BookingResponse deserializedResponse = JsonConvert.DeserializeObject<BookingResponse>(apiResponse);

            PluginContext.Log.Info("Response :: " + apiResponse);
            ValidateResultAndThrow(deserializedResponse);
            PluginContext.Log.Info("MakeBooking finish");
            return deserializedResponse;
        }

        /// <summary>
        /// Получение информации по заказу
        /// </summary>
        internal OrderStatusResponse GetOrderStatus(string orderId)
        {
            PluginContext.Log.Info("GetOrderStatus start");

            // The order id is wrapped in a request object so it goes in the JSON body of a POST,
            // not in the URL.
            var orderStatusRequest = new OrderStatusRequest(orderId);

            var requestContent = JsonConvert.SerializeObject(orderStatusRequest);
            PluginContext.Log.Info("Request :: " + requestContent);

            string apiResponse = SendAsync("order/status", HttpMethod.Post, requestContent).Result;
            OrderStatusResponse deserializedResponse = JsonConvert.DeserializeObject<OrderStatusResponse>(apiResponse);

            PluginContext.Log.Info("Response :: " + apiResponse);
            ValidateResultAndThrow(deserializedResponse);
            PluginContext.Log.Info("GetOrderStatus finish");
            return deserializedResponse;
        }

        /// <summary>
        /// Отмена заказа
        /// </summary>
        internal CancelResponse CancelBooking(string orderId)
        {
            PluginContext.Log.Info("CancelOrder start");

            var cancelRequest = new CancelRequest(orderId);

            var requestContent = JsonConvert.SerializeObject(cancelRequest);
            PluginContext.Log.Info("Request :: " + requestContent);

            // Cancellation also accepts status B020, so the caller can receive a response whose
            // Status is not A200.
            string apiResponse = SendAsync("order/cancel", HttpMethod.Post, requestContent).Result;
            CancelResponse deserializedResponse = JsonConvert.DeserializeObject<CancelResponse>(apiResponse);

            PluginContext.Log.Info("Response :: " + apiResponse);
            ValidateResultAndThrow(deserializedResponse);
            PluginContext.Log.Info("CancelOrder finish");
            return deserializedResponse;
        }

        /// <summary>
        /// Выполнить запрос к API
        /// </summary>
        private async Task<string> SendAsync(string url, HttpMethod method, string content = null)
        {
            HttpResponseMessage responseMessage;
            try
            {
                var requestMessage = new HttpRequestMessage(method, _httpClient.BaseAddress + url);
                if (content != null)
                {
                    requestMessage.Content = new StringContent(content, Encoding.UTF8, "application/json");
                }

                responseMessage = await _httpClient.SendAsync(requestMessage);
                // The body is returned whatever the HTTP status code; success is judged only
                // later, from the Status field inside the JSON.
                return await responseMessage.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                PluginContext.Log.ErrorFormat("An error has occurred while requesting Obdetra API: {0} ",
                    ex.Message + Environment.NewLine + ex.InnerException?.Message);
                // When there is no inner exception the text ends with a bare newline.
                throw new ExternalOperationFailedException(ex.Message + Environment.NewLine + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Проверка на ошибки в ответе
        /// </summary>
        private void ValidateResultAndThrow<T>(T response)
        {
            // Null happens when the body deserializes to nothing, for example an empty body.
            if (response == null)
            {
                throw new ExternalOperationFailedException("Empty response recieved");
            }

            bool responseValid;

            // The test is on the compile-time type T and must match exactly, so a type not listed
            // here, including a subclass of a listed one, falls through to NotSupportedException.
            if (typeof(T) == typeof(BaseResponse)
                || typeof(T) == typeof(AuthResponse)
                || typeof(T) == typeof(FleetListResponse))
            {
                responseValid = (response as BaseResponse).Status == "A200";
            }
            else if(typeof(T) == typeof(FleetFeasibilityResponse))
            {
                responseValid = (response as BaseResponse).Status == "A200" || (response as BaseResponse).Status == "E409";
            }
            else if (typeof(T) == typeof(BookingResponse)
                    || typeof(T) == typeof(OrderStatusResponse))
            {
                responseValid = (response as BaseResponse).Status == "A200";
            }
            else if (typeof(T) == typeof(CancelResponse))
            {
                responseValid = (response as BaseResponse).Status == "A200" || (response as BaseResponse).Status == "B020";
            }
            else
            {
                throw new NotSupportedException(response.GetType().Name + " not supported.");
            }

            if (!responseValid)
            {
                // Status and Message are read through a cast to BaseResponse, so every type
                // accepted above is expected to expose both.
                throw new ExternalOperationFailedException(GetMessage((response as BaseResponse).Status, (response as BaseResponse).Message));
            }
        }

        /// <summary>
        /// Получить сообщение для ответа об ошибке
        /// </summary>
        private static string GetMessage(string status, string message)
        {
            // Example: for status "X1" that ObdetraStatusCodes does not know and server message
            // "m", the result is "Code: X1. Message: m".
            var statusMessage = ObdetraStatusCodes.GetMessage(status);
            // ObdetraStatusCodes.GetMessage returning the code unchanged means the code is
            // unknown, so the raw code and the server message are shown instead.
            return statusMessage == status ? "Code: " + status + ". Message: " + message : statusMessage;
        }

        /// <summary>
        /// Верификация URL
        /// </summary>
        private static Uri VerifyUri(string uriName)
        {
            if (!uriName.EndsWith("/"))
            {
                uriName += "/";
            }

            // Only absolute http or https addresses pass; a relative path or an ftp URL falls
            // through to the error branch.
            if (Uri.TryCreate(uriName, UriKind.Absolute, out var validUri)
                && (validUri.Scheme == Uri.UriSchemeHttp || validUri.Scheme == Uri.UriSchemeHttps))
            {
                return validUri;
            }

            PluginContext.Log.ErrorFormat(Properties.Resources.PluginStartedUnsuccessfully + Environment.NewLine + Properties.Resources.CheckServerURLSetting);
            // The error is both logged and shown to the user through the plugin operations, with a
            // 15-second TimeSpan, before the exception stops the client from being created.
            PluginContext.Operations.AddErrorMessage("Error :: " + Properties.Resources.PluginStartedUnsuccessfully + Environment.NewLine + Properties.Resources.CheckServerURLSetting,
                Properties.Resources.WelneTor, new TimeSpan(0, 0, 15));
            throw new PluginSettingsException(Properties.Resources.CheckServerURLSetting);
        }
    }
}
