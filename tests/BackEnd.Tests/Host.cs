using System;
using System.IO;
using System.Linq;
using System.Threading;
using Brarovo.Front.Api.WelneTor;
using FrontHost;
using Obdetra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>A fresh stand-in terminal over its own data folder.</summary>
    internal static class Host
    {
        internal static Terminal NewTerminal(bool isMainTerminal = true)
        {
            var folder = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
            return new Terminal(folder, isMainTerminal);
        }

        /// <summary>The Obdetra stand-in on loopback, and WelneTor's settings pointing at it.</summary>
        internal static ObdetraServer StartObdetra(string[] fleets, int statusCheckDelayInSec = 60)
        {
            var obdetra = new ObdetraServer(FreePort(), "test-key", fleets, 10);
            Settings.Default["APIKey"] = "test-key";
            Settings.Default["ObdetraServerURL"] = $"http://127.0.0.1:{obdetra.Port}";
            Settings.Default["Courier"] = "Robot";
            Settings.Default["StatusCheckDelayInSec"] = statusCheckDelayInSec;
            return obdetra;
        }

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static void WaitUntil(Func<bool> condition, int seconds = 20)
        {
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
