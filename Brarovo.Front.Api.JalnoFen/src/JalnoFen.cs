/*
 * Two Rx subscriptions drive the work. Kitchen-order changes that
 * OrderHelper.IsKitchenOrderProcessed accepts lead to a ready SMS and a stored client row. Orders
 * that reach Closed are posted to the CALVAVEX client, and a non-empty reply is stored as an
 * invitation awaiting a second SMS. MessageHelper does the sending and owns the storage, and its
 * SendSecondMessages is started from the constructor when its flag is already set. Dispose clears
 * that flag and disposes the subscriptions in reverse order of creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Remoting;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.JalnoFen.CALVAVEX;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.DTO;
using Brarovo.Front.Api.JalnoFen.Helpers;
using Brarovo.Front.Api.JalnoFen.Properties;

namespace Brarovo.Front.Api.JalnoFen
{
    /// <summary>
    /// Texts the customer when a take-away order is ready, sends each closed order's transaction to
    /// the survey service, and later texts the survey invitation. Runs on the main terminal only.
    /// </summary>
    public sealed class JalnoFen : IFrontPlugin
    {
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        /// <summary>Kitchen orders already found ready, so each is handled once.</summary>
        private readonly List<Guid> _preparedOrders = new List<Guid>();

        private readonly CALVAVEXHttpClient _calvavexHttpClient;

        public JalnoFen()
        {
            PluginContext.Log.Info($"Initializing {nameof(JalnoFen)}");
            // Returning here leaves _calvavexHttpClient null and the stack empty, so Dispose only
            // clears the flag and logs.
            if (!OrderHelper.CheckIsMainTerminal())
            {
                PluginContext.Operations.AddWarningMessage(Resources.PluginCouldStartedOnlyTheMainTerminal, nameof(JalnoFen), TimeSpan.FromSeconds(15));
                return;
            }

            _calvavexHttpClient = new CALVAVEXHttpClient();

            // The filter and the handler share _preparedOrders: the filter reads it and
            // SendOrderReadyMessage adds to it.
            _subscriptions.Push(PluginContext.Notifications.KitchenOrderChanged.Select(e => e.Entity)
                .Where(kitchenOrder => OrderHelper.IsKitchenOrderProcessed(kitchenOrder, _preparedOrders))
                .Subscribe(SendOrderReadyMessage));

            _subscriptions.Push(PluginContext.Notifications.OrderChanged.Select(e => e.Entity)
                .Where(order => order.Status == OrderStatus.Closed)
                .Subscribe(SendTransaction));

            if (MessageHelper.IsStartSendSecondMessages)
            {
                MessageHelper.SendSecondMessages();
            }

            PluginContext.Operations.AddNotificationMessage(Resources.PluginStartedSuccessfully, nameof(JalnoFen), TimeSpan.FromSeconds(15));
            PluginContext.Log.Info($"{nameof(JalnoFen)} started");
        }

        private void SendOrderReadyMessage(IKitchenOrder kitchenOrder)
        {
            // Recorded before the checks, so the kitchen order counts as handled even when a check
            // below returns early.
            OrderHelper.AddOrderPrepared(kitchenOrder, _preparedOrders);
            // The storage lookup keeps a second ready SMS from going out for the same base order.
            if (!OrderHelper.CheckOrderValidity(kitchenOrder.BaseOrderId) || MessageHelper.Storage.IsFirstMessageSend(kitchenOrder.BaseOrderId))
            {
                return;
            }

            // The bool results are discarded; whether to go on was already decided by
            // CheckOrderValidity above.
            OrderHelper.IsOrderNotNull(kitchenOrder.BaseOrderId, out var order);
            OrderHelper.IsClientNotNull(order, out var client, out _);
            OrderHelper.GetClientInfo(client, order, out _, out var phone, out _, out _, out _);
            var message = MessageHelper.GetSMSText(order.Number.ToString());
            MessageHelper.SendSMSMessage(phone, message);
            // The row is written only after SendSMSMessage returns, so a send that throws leaves
            // no row.
            MessageHelper.Storage.AddClientToDB(client, order, message, IsFirstSend: true);
        }

        private void SendTransaction(IOrder order)
        {
            // Orders with no client, or a client without a phone, are skipped and never reach the
            // survey service.
            if (!OrderHelper.IsClientNotNull(order, out var client, out var deliveryOrder) || !OrderHelper.HasPhone(client, deliveryOrder))
            {
                return;
            }

            // .Result blocks the notification callback until the survey service answers.
            var response = _calvavexHttpClient.SendTransactionData(order.ToTransactionData()).Result;
            // A null or empty reply stores nothing, so no invitation is scheduled for that order.
            if (!string.IsNullOrEmpty(response))
            {
                MessageHelper.Storage.AddClientToDB(client, order, MessageHelper.GenerateMessageWithLinkAndGuid(response), needSendSecondSms: true);
            }
        }

        public void Dispose()
        {
            MessageHelper.IsStartSendSecondMessages = false;
            while (_subscriptions.Any())
            {
                var subscription = _subscriptions.Pop();
                try
                {
                    // A RemotingException from one subscription is swallowed so the remaining ones
                    // are still disposed.
                    subscription.Dispose();
                }
                catch (RemotingException)
                {
                }
            }

            PluginContext.Log.Info($"{nameof(JalnoFen)} stopped");
        }
    }
}
