/*
 * Test helpers that give each test a fresh terminal in its own temporary folder and point the
 * plugins' static settings at HTTP servers on loopback ports. StartObdetra writes the WelneTor
 * settings every time it runs. The messaging server starts once, on the first read of Messaging,
 * and only then writes JalnoFen's settings. These settings are process-wide, so the assembly turns
 * off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Brarovo.Front.Api.WelneTor;
using FrontHost;
using Messaging;
using Obdetra;
using JalnoFenSettings = Brarovo.Front.Api.JalnoFen.Properties.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>A fresh stand-in terminal over its own data folder.</summary>
    internal static class Host
    {
        internal static Terminal NewTerminal(bool isMainTerminal = true)
        {
            // Formatting the Guid with N gives 32 hex digits and no dashes, so each call gets a
            // folder that no earlier call used.
            var folder = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
            return new Terminal(folder, isMainTerminal);
        }

        /// <summary>The Obdetra stand-in on loopback, and WelneTor's settings pointing at it.</summary>
        internal static ObdetraServer StartObdetra(string[] fleets, int statusCheckDelayInSec = 60)
        {
            // The server is built first so that its chosen port can go into ObdetraServerURL. The
            // API key written to the settings matches the one the server was given.
            var obdetra = new ObdetraServer(FreePort(), "test-key", fleets, 10);
            Settings.Default["APIKey"] = "test-key";
            Settings.Default["ObdetraServerURL"] = $"http://127.0.0.1:{obdetra.Port}";
            Settings.Default["Courier"] = "Robot";
            Settings.Default["StatusCheckDelayInSec"] = statusCheckDelayInSec;
            return obdetra;
        }

        /// <summary>The survey and SMS stand-ins on loopback, one for the whole run, and JalnoFen's settings pointing at them.</summary>
        internal static MessagingServer Messaging => _messaging.Value;

        /// <summary>
        /// Lazy runs this factory once per process, on the first read of Messaging, so JalnoFen's
        /// URLs and credentials are set only after some code has touched Messaging.
        /// </summary>
        private static readonly Lazy<MessagingServer> _messaging = new Lazy<MessagingServer>(() =>
        {
            var server = new MessagingServer(FreePort(), "consumer", "secret", "login", "password", "api-key");
            var url = $"http://127.0.0.1:{server.Port}/";
            JalnoFenSettings.Default["CALVAVEXServiceUrl"] = url + "calvavex/";
            JalnoFenSettings.Default["CALVAVEXConsumerIdentifire"] = "consumer";
            JalnoFenSettings.Default["CALVAVEXConsumerSecretKey"] = "secret";
            JalnoFenSettings.Default["InfobipServiceUrl"] = url + "infobip/";
            JalnoFenSettings.Default["InfobipLogin"] = "login";
            JalnoFenSettings.Default["InfobipPassword"] = "password";
            JalnoFenSettings.Default["EngageXServiceUrl"] = url + "engagex/sms";
            JalnoFenSettings.Default["SendSecondSMS"] = true;
            JalnoFenSettings.Default["SecondSMSDelayInMinutes"] = 0;
            return server;
        });

        internal static int TextsTo(string phone)
        {
            lock (Messaging.Texts) return Messaging.Texts.Count(t => t.to == phone);
        }

        private static int FreePort()
        {
            // Port 0 asks the system for any free port. The listener is stopped before returning
            // so that the server can bind that number next.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static void WaitUntil(Func<bool> condition, int seconds = 20)
        {
            // Polls every 50 ms and fails the test through Assert once the deadline has passed;
            // with the default of 20 seconds that is about 400 checks.
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(50);
            }
        }

        internal static bool Shown(this Terminal terminal, string text)
        {
            lock (terminal.Lines) return terminal.Lines.Any(l => l.Contains(text));
        }

        internal static int Count(this Terminal terminal, string text)
        {
            lock (terminal.Lines) return terminal.Lines.Count(l => l.Contains(text));
        }
    }
}
