// FrontHost: a console program that plays the point-of-sale terminal for one plug-in (the terminal
// itself is not rebuilt). It loads the plug-in named on its command line in an application domain
// whose configuration is that plug-in's .dll.config, then reads the staff's commands, one a line,
// from a terminal or a piped file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Organization;

namespace FrontHost
{
    public static class Program
    {
        private const string Help = @"Commands:
  client NAME PHONE [SOURCE]                      add a client (SOURCE: its marketing source)
  order NUMBER TYPE PHONE|- GROUP:PRODUCT,... PAYMENT|- SUM [DISCOUNT]
                                                  add an order and its kitchen order (TYPE: TakeOut, DriveThrough,
                                                  DeliveryByCourier, DeliveryPickUp, Common...)
  ready NUMBER                                    mark an order's kitchen order ready
  close NUMBER                                    close an order
  delivery NUMBER COURIER|- LON|- LAT|- PHONE     add a delivery order
  courier NUMBER COURIER|-                        change a delivery order's courier
  onway NUMBER                                    send a delivery order on its way
  cancel NUMBER                                   cancel (storno) a delivery order
  menu                                            press the plug-in's menu button (the next line answers its dialog)
  culture NAME                                    change the terminal's culture, e.g. en-US
  wait SECONDS                                    wait
  quit                                            dispose the plug-in and stop";

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: mono FrontHost.exe PLUGIN.dll [DATA_FOLDER]");
                return 2;
            }
            var pluginPath = Path.GetFullPath(args[0]);
            var dataFolder = Path.GetFullPath(args.Length > 1 ? args[1] : "FrontHostData");
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // Mono's settings provider reads the entry program's .config, so the plug-in's domain
                // runs from a copy of this program whose .config is the plug-in's.
                var hostCopy = Path.Combine(dataFolder, "host", "FrontHost.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(hostCopy));
                File.Copy(Assembly.GetExecutingAssembly().Location, hostCopy, true);
                File.Copy(pluginPath + ".config", hostCopy + ".config", true);
                var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(pluginPath), ConfigurationFile = pluginPath + ".config" };
                return AppDomain.CreateDomain("plugin", null, setup).ExecuteAssembly(hostCopy, args);
            }

            var terminal = new Terminal(dataFolder);
            terminal.ReadAnswer = Console.ReadLine;
            var pluginType = Assembly.LoadFrom(pluginPath).GetTypes().Single(t => typeof(IFrontPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            var plugin = (IFrontPlugin)Activator.CreateInstance(pluginType);
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                try
                {
                    if (words[0] == "quit") break;
                    Run(terminal, words);
                    terminal.WaitIdle();
                }
                catch (Exception e)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
            plugin.Dispose();
            return 0;
        }

        private static void Run(Terminal terminal, string[] w)
        {
            double? Coordinate(string s) => s == "-" ? (double?)null : double.Parse(s, CultureInfo.InvariantCulture);
            switch (w[0])
            {
                case "client": terminal.AddClient(w[1], w[2], w.Length > 3 ? w[3] : null); break;
                case "order":
                    terminal.AddOrder(int.Parse(w[1]), (OrderServiceTypes)Enum.Parse(typeof(OrderServiceTypes), w[2], true), w[3], w[4].Split(','), w[5],
                        decimal.Parse(w[6], CultureInfo.InvariantCulture), w.Length > 7 ? decimal.Parse(w[7], CultureInfo.InvariantCulture) : 0);
                    break;
                case "ready": terminal.MarkKitchenOrderReady(int.Parse(w[1])); break;
                case "close": terminal.CloseOrder(int.Parse(w[1])); break;
                case "delivery": terminal.AddDeliveryOrder(int.Parse(w[1]), w[2], Coordinate(w[3]), Coordinate(w[4]), w[5]); break;
                case "courier": terminal.ChangeCourier(int.Parse(w[1]), w[2]); break;
                case "onway": terminal.SendOnWay(int.Parse(w[1])); break;
                case "cancel": terminal.CancelOrder(int.Parse(w[1])); break;
                case "menu": terminal.PressPluginButton(); break;
                case "culture": terminal.ChangeCulture(w[1]); break;
                case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(w[1], CultureInfo.InvariantCulture))); break;
                default: Console.WriteLine(Help); break;
            }
        }
    }
}
