// Stand-ins for JalnoFen's remote services (the survey service CALVAVEX and the SMS providers
// Infobip and EngageX, out of reach here), on one HTTP server on 127.0.0.1:
//   POST /calvavex/Transaction/              a closed order's transaction; answers {"Value": a short id}
//   POST /infobip/sms/2/text/advanced        texts, with a message id and status for each destination
//   POST /engagex/sms                        one text for one number
// Credentials are checked, and each text received is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Messaging
{
    public sealed class MessagingServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _consumerIdentifier, _consumerSecretKey, _infobipBasic, _infobipApiKey;

        public MessagingServer(int port, string consumerIdentifier, string consumerSecretKey, string infobipLogin, string infobipPassword, string infobipApiKey)
        {
            Port = port;
            _consumerIdentifier = consumerIdentifier;
            _consumerSecretKey = consumerSecretKey;
            _infobipBasic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(infobipLogin + ":" + infobipPassword));
            _infobipApiKey = "App " + infobipApiKey;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Messaging" }.Start();
        }

        public int Port { get; }

        /// <summary>The transactions the survey service received.</summary>
        public List<JObject> Transactions { get; } = new List<JObject>();

        /// <summary>The texts received: provider, number, text.</summary>
        public List<(string provider, string to, string text)> Texts { get; } = new List<(string, string, string)>();

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var request = context.Request;
                var body = new StreamReader(request.InputStream).ReadToEnd();
                int status;
                JToken answer;
                lock (Texts)
                {
                    Console.WriteLine($"{request.HttpMethod} {request.Url.AbsolutePath} {body}");
                    (status, answer) = Answer(request.Url.AbsolutePath.Trim('/'), request.Headers, body);
                }
                var bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private (int, JToken) Answer(string path, System.Collections.Specialized.NameValueCollection headers, string body)
        {
            switch (path)
            {
                case "calvavex/Transaction":
                    if (headers["Consumer-Identifier"] != _consumerIdentifier || headers["Consumer-Secret-Key"] != _consumerSecretKey)
                        return (401, new JObject { ["Message"] = "Unknown consumer" });
                    var transaction = JObject.Parse(body);
                    Transactions.Add(transaction);
                    return (200, new JObject { ["Value"] = ShortId(transaction.Value<string>("order_id") + transaction.Value<string>("transaction_id")) });
                case "infobip/sms/2/text/advanced":
                    if (headers["Authorization"] != _infobipBasic && headers["Authorization"] != _infobipApiKey)
                        return (401, new JObject { ["requestError"] = new JObject { ["serviceException"] = new JObject { ["messageId"] = "UNAUTHORIZED", ["text"] = "Invalid login details" } } });
                    var sent = new JArray();
                    foreach (var message in JObject.Parse(body)["messages"])
                        foreach (var destination in message["destinations"])
                        {
                            var to = destination.Value<string>("to");
                            Text("Infobip", to, message.Value<string>("text"));
                            sent.Add(new JObject
                            {
                                ["messageId"] = ShortId(to + message.Value<string>("text") + Texts.Count), ["to"] = to,
                                ["status"] = new JObject { ["groupId"] = 1, ["groupName"] = "PENDING", ["id"] = 26, ["name"] = "PENDING_ACCEPTED", ["description"] = "Message sent to next instance" }
                            });
                        }
                    return (200, new JObject { ["messages"] = sent });
                case "engagex/sms":
                    var text = JObject.Parse(body);
                    Text("EngageX", text.Value<string>("to"), text.Value<string>("text"));
                    return (200, new JObject { ["id"] = ShortId(body + Texts.Count), ["to"] = text.Value<string>("to"), ["status"] = "queued" });
                default:
                    return (404, new JObject { ["Message"] = "Not found" });
            }
        }

        private void Text(string provider, string to, string text)
        {
            Texts.Add((provider, to, text));
            Console.WriteLine($"SMS via {provider} to {to}: {text}");
        }

        private static string ShortId(string value)
        {
            using (var sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(value)).Take(5).Select(b => b.ToString("x2")));
        }

        public void Dispose() => _listener.Close();
    }

    public static class Program
    {
        /// <summary>mono Messaging.exe [PORT] [CONSUMER_ID] [CONSUMER_SECRET] [INFOBIP_LOGIN] [INFOBIP_PASSWORD] [INFOBIP_API_KEY]</summary>
        public static void Main(string[] args)
        {
            string Arg(int i, string otherwise) => args.Length > i ? args[i] : otherwise;
            using (var server = new MessagingServer(int.Parse(Arg(0, "5081")), Arg(1, "local-consumer"), Arg(2, "local-secret"), Arg(3, "local-login"), Arg(4, "local-password"), Arg(5, "local-api-key")))
            {
                Console.WriteLine($"Survey and SMS stand-ins on http://127.0.0.1:{server.Port}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
