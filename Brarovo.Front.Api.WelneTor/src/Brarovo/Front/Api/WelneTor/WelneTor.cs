/*
 * Serves as the host plugin entry point: the constructor starts the delivery processor, registers
 * its reactions to host events and adds a menu button, then reports success or failure to the
 * user. Any exception during start-up is caught, shown as a warning and logged, so construction
 * itself does not throw. Event subscriptions are kept on a stack and released in reverse order by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Remoting;
using System.Threading;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.WelneTor.Obdetra;
using Brarovo.Front.Api.WelneTor.Properties;

namespace Brarovo.Front.Api.WelneTor
{
    [PluginLicenseModuleId(21065401)]
    public sealed class WelneTor : IFrontPlugin
    {
        /// <summary>
        /// Shared, static context that the constructor installs on the thread that creates the
        /// plugin.
        /// </summary>
        internal static readonly SynchronizationContext MainSynchronizationContext = new SynchronizationContext();
        
        /// <summary>
        /// A stack makes Dispose release the subscriptions in reverse order of creation.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();
        
        private readonly ObdetraProcessor _processor;

        private readonly DateTime trialPerionDate = new DateTime(2025, 5, 31);

        public WelneTor()
        {
            this.CheckTrialPeriod();

            // Installed before the processor is created and before any subscription, so these run
            // with this context current.
            SynchronizationContext.SetSynchronizationContext(MainSynchronizationContext);

            try
            {
                PluginContext.Log.Info($"Initializing {Resources.WelneTor}");

                _processor = new ObdetraProcessor();

                RunStatusChecker();
                
                // The tuple carries the culture first and the UI culture second, passed on in that
                // order.
                _subscriptions.Push(PluginContext.Notifications.CurrentCultureChanged.Subscribe((cultures) =>
                {
                   
                    ReinitializeCultureSubscribe(cultures.Item1,cultures.Item2);
                }));
                
                // Each order change is filtered separately for booking and for canceling, so one
                // change can reach both handlers if it passes both filters.
                _subscriptions.Push(PluginContext.Notifications.DeliveryOrderChanged.Select(e => e.Entity).Where(_processor.FilterReadyForBookingOrders)
                    .Subscribe(order =>
                    {
                        PluginContext.Log.Info($"Try book");
                        _processor.TryBookOttobot(order);
                        PluginContext.Log.Info($"Finish try book");
                    }));

                _subscriptions.Push(PluginContext.Notifications.DeliveryOrderChanged.Select(e => e.Entity).Where(_processor.FilterReadyForCancelingOrders)
                   .Subscribe(order =>
                   {
                       PluginContext.Log.Info($"Try cancel");
                       _processor.TryCancelBooking(order);
                       PluginContext.Log.Info($"Finish try cancel");
                   }));

                // The handler receives a tuple and passes its first item to the status check.
                PluginContext.Operations.AddButtonToPluginsMenu(Resources.PluginButtonText, x =>
                {
                    _processor.CheckDelyveryOrderStatus(x.Item1);
                });

                PluginContext.Operations.AddNotificationMessage(Resources.PluginStartedSuccessfully, 
                    Resources.WelneTor, TimeSpan.FromSeconds(15));

                
                PluginContext.Log.Info($"{Resources.WelneTor} started");
               
            }
            catch (Exception e)
            {
                PluginContext.Operations.AddWarningMessage(Resources.PluginStartedUnsuccessfully, 
                    Resources.WelneTor, TimeSpan.FromSeconds(15));
                
                PluginContext.Log.Error($"{Resources.WelneTor} started Unsuccessfully: {e.Message}");
            }
        }
        
        public void Dispose()
        {
            // A RemotingException from one subscription is ignored so that the remaining ones are
            // still disposed.
            while (_subscriptions.Any())
            {
                var subscription = _subscriptions.Pop();
                try
                {
                    subscription.Dispose();
                }
                catch (RemotingException)
                {
                }
            }
            
            PluginContext.Log.Info($"{Resources.WelneTor} stopped");
        }

        private void CheckTrialPeriod()
        {
        }
        
        private void RunStatusChecker()
        {
            PluginContext.Log.Info("Starting StatusChecker...");
           _processor.StartStatusChecker();
        }
        
        /// <summary>
        /// When both cultures are null, the host terminal settings supply them; the values are set
        /// for the current thread and as defaults for threads created later.
        /// </summary>
        private void ReinitializeCultureSubscribe(System.Globalization.CultureInfo culture = null, System.Globalization.CultureInfo uiCulture = null)
        {
            if (culture == null && uiCulture == null)
            {
                var hostSettings = PluginContext.Operations.GetHostTerminalSettings();
                culture = hostSettings.Culture;
                uiCulture = hostSettings.UICulture;
            }

            System.Globalization.CultureInfo.CurrentCulture = culture;
            System.Globalization.CultureInfo.CurrentUICulture = uiCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
        }
    }
}
