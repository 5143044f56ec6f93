// Stand-in for the Obdetra delivery-robot service (a server that commands robots is not rebuilt):
// a small HTTP server on 127.0.0.1 answering fleet/list, order/feasibility, order/booking,
// order/status and order/cancel, computed from the requests. Each status request moves a booking
// one step along the robot's journey.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Obdetra
{
    public sealed class ObdetraServer : IDisposable
    {
        private static readonly (int code, string name)[] Journey =
        {
            (0, "OrderBooked"), (2, "EnrouteToPickup"), (3, "ReachedPickupLocation"), (4, "WaitingPickup"), (5, "OrderPickedUp"),
            (6, "EnrouteToDropoff"), (7, "ReachedDropoffLocation"), (8, "WaitingDropoff"), (9, "OrderDelivered")
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _apiKey;
        private readonly string[] _fleets;
        private readonly double _maxKm;
        private readonly Dictionary<string, Booking> _bookings = new Dictionary<string, Booking>();
        private readonly Random _random = new Random();

        public ObdetraServer(int port, string apiKey, string[] fleets, double maxKm)
        {
            Port = port;
            _apiKey = apiKey;
            _fleets = fleets;
            _maxKm = maxKm;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Obdetra" }.Start();
        }

        public int Port { get; }

        /// <summary>Every request path the server has answered, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        private sealed class Booking
        {
            public string OrderId, FleetId, PickupPin, DeliveryPin;
            public double PickupLon, PickupLat, DeliveryLon, DeliveryLat;
            public int Step;
            public bool Cancelled;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var path = context.Request.Url.AbsolutePath.Trim('/');
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                JObject answer;
                lock (_bookings)
                {
                    Requests.Add(path);
                    Console.WriteLine($"{context.Request.HttpMethod} /{path} {body}");
                    answer = context.Request.Headers["x-api-key"] != _apiKey
                        ? Status("E401", "invalid token or expired token")
                        : Answer(path, body.Length > 0 ? JObject.Parse(body) : new JObject());
                }
                var bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.StatusCode = answer.Value<string>("status") == "E401" ? 401 : 200;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(string path, JObject request)
        {
            var orderId = request.Value<string>("orderId");
            _bookings.TryGetValue(orderId ?? "", out var booking);
            switch (path)
            {
                case "fleet/list":
                    var list = Status("A200", "fleets");
                    list["fleets"] = new JArray(_fleets.Select(f => new JObject { ["_id"] = f, ["fleetName"] = f }));
                    return list;
                case "order/feasibility":
                    return Feasibility(request);
                case "order/booking":
                    if (booking != null) return Status("E409", "order already exists");
                    var feasible = Feasibility(request);
                    if (feasible.Value<string>("status") != "A200") return feasible;
                    _bookings[orderId] = new Booking
                    {
                        OrderId = orderId, FleetId = request.Value<string>("fleetId"), PickupPin = Pin(), DeliveryPin = Pin(),
                        PickupLon = (double)request["pickup"]["lon"], PickupLat = (double)request["pickup"]["lat"],
                        DeliveryLon = (double)request["delivery"]["lon"], DeliveryLat = (double)request["delivery"]["lat"]
                    };
                    feasible["message"] = "Order booked";
                    return feasible;
                case "order/status":
                    if (booking == null) return Status("B015", "order not found");
                    var status = StatusOf(booking);
                    if (!booking.Cancelled && booking.Step < Journey.Length - 1) booking.Step++;
                    return status;
                case "order/cancel":
                    if (booking == null) return Status("B015", "order not found");
                    if (booking.Cancelled) return Status("B020", "order already cancelled");
                    booking.Cancelled = true;
                    var cancelled = Status("A200", "Order is cancelled");
                    cancelled["orderId"] = orderId;
                    return cancelled;
                default:
                    return Status("E400", "malformed request syntax");
            }
        }

        /// <summary>Feasible when the fleet is known and the drop-off is within reach of the pickup.</summary>
        private JObject Feasibility(JObject request)
        {
            var km = Distance((double)request["pickup"]["lat"], (double)request["pickup"]["lon"], (double)request["delivery"]["lat"], (double)request["delivery"]["lon"]);
            var fleetId = request.Value<string>("fleetId");
            if (!_fleets.Contains(fleetId)) return Status("B027", "fleetId not found");
            if (km > _maxKm) return Status("B001", $"order unfeasible by the fleet: {km:0.0} km");
            var answer = Status("A200", "Order feasible by the fleet");
            answer["orderId"] = request.Value<string>("orderId");
            answer["fleetId"] = fleetId;
            answer["estimatedPickup"] = 300;
            answer["estimatedDelivery"] = 300 + (int)(km * 240);
            return answer;
        }

        private JObject StatusOf(Booking booking)
        {
            var (code, name) = booking.Cancelled ? (10, "OrderCancelled") : Journey[booking.Step];
            var part = (double)booking.Step / (Journey.Length - 1);
            var status = Status("A200", "Order status");
            status["orderId"] = booking.OrderId;
            status["fleetId"] = booking.FleetId;
            status["cabinId"] = "cabin-1";
            status["robotId"] = booking.Step >= 1 ? "robot-" + booking.FleetId : null;
            status["orderStatus"] = name;
            status["statusCode"] = code;
            status["pickupPin"] = booking.PickupPin;
            status["deliveryPin"] = booking.DeliveryPin;
            status["currentLon"] = booking.PickupLon + (booking.DeliveryLon - booking.PickupLon) * part;
            status["currentLat"] = booking.PickupLat + (booking.DeliveryLat - booking.PickupLat) * part;
            status["trackingUrl"] = $"http://127.0.0.1:{Port}/track/{booking.OrderId}";
            status["lastUpdate"] = DateTime.UtcNow;
            return status;
        }

        private static JObject Status(string status, string message) => new JObject { ["status"] = status, ["message"] = message };

        private string Pin() => _random.Next(1000, 10000).ToString();

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public void Dispose() => _listener.Close();
    }

    public static class Program
    {
        /// <summary>mono Obdetra.exe [PORT] [API_KEY] [FLEET,FLEET...] [MAX_KM]</summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var key = args.Length > 1 ? args[1] : "local-obdetra-key";
            var fleets = (args.Length > 2 ? args[2] : "fleet-1").Split(',');
            var maxKm = args.Length > 3 ? double.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture) : 10;
            using (new ObdetraServer(port, key, fleets, maxKm))
            {
                Console.WriteLine($"Obdetra stand-in on http://127.0.0.1:{port}/ with fleets {string.Join(", ", fleets)}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
