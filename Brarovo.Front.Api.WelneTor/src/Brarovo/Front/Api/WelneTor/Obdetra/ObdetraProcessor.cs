/*
 * Books a delivery robot for delivery orders through ObdetraHttpClient, keeps the ids of booked
 * orders in _orders, and polls their status. A booking first gets the fleet list and asks each
 * fleet for feasibility until one answers "A200". It then books with that fleet, writes storage
 * records, reads the status and adds the id to _orders. StartStatusChecker works through a copy of
 * _orders in parallel, and TryUpdateOrderStatus stores each status, shows notifications, sends an
 * SMS at most once per status, phone and order, and drops delivered orders. Three filter methods
 * use _orders to decide which orders are ready for booking, updating or canceling.
 */
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.WelneTor.Helpers;
using Brarovo.Front.Api.WelneTor.Models;
using Brarovo.Front.Api.WelneTor.Properties;
using Brarovo.Front.Api.WelneTor.Storage;
using Brarovo.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.WelneTor.Obdetra
{
    internal class ObdetraProcessor
    {
        private protected readonly ObdetraHttpClient _httpClient;

        /// <summary>
        /// Ids of orders counted as booked. The filters read it through DeliveryOrderHelper, and
        /// StartStatusChecker polls it. It is shared between threads, so after construction every
        /// Add or Remove goes through lock (_orders).
        /// </summary>
        private protected readonly HashSet<Guid> _orders;

        /// <summary>
        /// Storage handed to _storageHelper, which writes the order records and the external status
        /// records.
        /// </summary>
        private protected readonly Storage.Storage _storage;

        private protected readonly StorageHelper _storageHelper;

        /// <summary>
        /// Seconds to wait between status-check rounds. It is read from settings once, so later
        /// changes to the setting do not reach this instance.
        /// </summary>
        private protected readonly int StatusCheckerDelay;

        public ObdetraProcessor()
        {
            _orders = new HashSet<Guid>();
            StatusCheckerDelay = Settings.Default.StatusCheckDelayInSec;
            _httpClient = new ObdetraHttpClient();
            _storage = new Storage.Storage();
            _storageHelper = new StorageHelper(_storage);

            // Seeds the tracked set with existing delivery orders that pass
            // FilterReadyForUpdateOrders. While the filter runs, _orders is still the empty set
            // created above, because the new set is assigned only afterwards.
            var orders = new HashSet<Guid>();
            foreach (Guid item in PluginContext.Operations.GetDeliveryOrders(throwIfNotAvailable: false).Where(FilterReadyForUpdateOrders).Select(x => x.Id))
            {
                orders.Add(item);
            }
            _orders = orders;
        }

        /// <summary>
        /// Returns true only when the order is not a storno, passes the revision check, is new
        /// relative to _orders, has a suitable courier and has delivery points. The first check
        /// that fails returns false.
        /// </summary>
        internal bool FilterReadyForBookingOrders(IDeliveryOrder order)
        {
            if (order.StornedOrderId.HasValue)
            {
                return false;
            }
            if (!DeliveryOrderHelper.CheckOrderRevision(order))
            {
                return false;
            }
            if (!DeliveryOrderHelper.IsNewOrder(order, _orders))
            {
                return false;
            }
            if (!DeliveryOrderHelper.IsCourierSuitable(order))
            {
                return false;
            }
            if (!DeliveryOrderHelper.HasDeliveryPoints(order))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same checks as booking, except that the order must already be known to _orders
        /// and delivery points are not required.
        /// </summary>
        internal bool FilterReadyForUpdateOrders(IDeliveryOrder order)
        {
            if (order.StornedOrderId.HasValue)
            {
                return false;
            }
            if (!DeliveryOrderHelper.CheckOrderRevision(order))
            {
                return false;
            }
            if (DeliveryOrderHelper.IsNewOrder(order, _orders))
            {
                return false;
            }
            if (!DeliveryOrderHelper.IsCourierSuitable(order))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Storno orders are not excluded here. The order must pass the revision check and be known
        /// to _orders. It then qualifies if it is canceled with a suitable courier, or if its
        /// courier changed.
        /// </summary>
        internal bool FilterReadyForCancelingOrders(IDeliveryOrder order)
        {
            if (!DeliveryOrderHelper.CheckOrderRevision(order))
            {
                return false;
            }
            if (DeliveryOrderHelper.IsNewOrder(order, _orders))
            {
                return false;
            }
            if ((DeliveryOrderHelper.IsCanceledOrder(order, _orders) && DeliveryOrderHelper.IsCourierSuitable(order)) || DeliveryOrderHelper.IsCourierChanged(order, _orders))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Books one order, and does nothing when no client can be obtained from the order. On
        /// success it updates the order data and shows a notification with the status and the
        /// pickup PIN.
        /// </summary>
        internal void TryBookOttobot(IDeliveryOrder deliveryOrder)
        {
            PluginContext.Log.Info($"TryGetOttobot started for order {deliveryOrder.Id}");
            try
            {
                if (DeliveryOrderHelper.TryGetClient(deliveryOrder, out IClient client))
                {
                    var (result, response) = ProcessBooking(deliveryOrder, client);
                    if (result && response != null)
                    {
                        DeliveryOrderHelper.UpdateOrderData(deliveryOrder.Id, response);
                        PluginContext.Operations.AddNotificationMessage(string.Format(Resources.OttobotBooked ?? string.Empty, Environment.NewLine, response.OrderStatus, response.PickupPin), Resources.WelneTor);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is reported as the outer message plus the inner one: "Send failed"
                // with inner "Timeout" gives "Send failed: Timeout". The courier is then reset and
                // the id leaves _orders, so the status checker stops polling it.
                string message = ex.Message;
                if (ex.InnerException != null)
                {
                    message += ": " + ex.InnerException.Message;
                }
                PluginContext.Operations.AddErrorMessage("Error :: " + message, Resources.WelneTor);
                PluginContext.Log.Error(message);
                DeliveryOrderHelper.ResetCourier(deliveryOrder, message);

                RemoveOrderFromBookedList(deliveryOrder.Id);
            }
            finally
            {
                PluginContext.Log.Info($"TryGetOttobot finished for order {deliveryOrder.Id}");
            }
        }

        /// <summary>
        /// Returns (true, status) after a booking attempt. If the fleet list is null or empty, it
        /// shows a warning, resets the courier and returns (false, null). Exceptions go back to
        /// TryBookOttobot.
        /// </summary>
        private (bool, OrderStatusResponse) ProcessBooking(IDeliveryOrder deliveryOrder, IClient client)
        {
            PluginContext.Log.Info($"ProcessBooking started for order {deliveryOrder.Id}");

            OrderStatusResponse statusResponse = null;
            BookingResponse bookingResponse = null;
            try
            {
                FleetListResponse fleetList = TryGetFleetList();

                if (CheckFleetResponse(fleetList))
                {
                    var feasibility = TryGetFleetFeasibility(deliveryOrder, fleetList);

                    // A booking is sent only when the chosen fleet answered A200; otherwise the
                    // status is read instead. In both cases the steps below still run, with
                    // bookingResponse left null in the second case.
                    if (feasibility.Value.Status == "A200")
                    {
                        bookingResponse = TryMakeBooking(feasibility.Key);
                    }
                    else
                    {
                        statusResponse = TryGetOrderStatus(deliveryOrder.Id.ToString());
                    }
                    // The id joins _orders before the records are written, so the next
                    // status-check round polls it.
                    AddOrderToBookedList(deliveryOrder.Id);
                    _storageHelper.CreateOrderEntity(deliveryOrder, client, bookingResponse);

                    // The status is read again after the order record is stored, and this second
                    // reading is the one stored and returned.
                    statusResponse = TryGetOrderStatus(deliveryOrder.Id.ToString());
                    _storageHelper.CreateExternalOrderEntity(deliveryOrder, statusResponse);

                    PluginContext.Log.Info($"ProcessBooking finished for order {deliveryOrder.Id}");
                    return (true, statusResponse);
                }

                PluginContext.Operations.AddWarningMessage(Resources.NoAvailability, Resources.WelneTor);
                DeliveryOrderHelper.ResetCourier(deliveryOrder, Resources.NoAvailability);

                PluginContext.Log.Info($"ProcessBooking finished for order {deliveryOrder.Id}");
                return (false, statusResponse);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes to _orders take a lock on it, because the parallel status checks remove orders
        /// while bookings and cancels change it on other threads.
        /// </summary>
        private void AddOrderToBookedList(Guid id)
        {
            lock (_orders)
            {
                if (!_orders.TryGetValue(id, out _))
                {
                    _orders.Add(id);
                }
            }
        }

        private void RemoveOrderFromBookedList(Guid id)
        {
            lock (_orders)
            {
                if (_orders.TryGetValue(id, out _))
                {
                    _orders.Remove(id);
                }
            }
        }

        /// <summary>
        /// Sends the status SMS to the client's first phone, but only when sendOnce is true and
        /// IsSmsSent finds no record of this status for this phone and order. The status is then
        /// recorded so the same status is not sent twice.
        /// </summary>
        private void SendSMSMessage(OrderStatusResponse status, IClient client, bool sendOnce = true)
        {

            string phone = client.Phones.FirstOrDefault().Value;

            if (sendOnce && !IsSmsSent(status, phone))
            {
                MessageHelper.SendSMSMessage(phone, status);
                UpdateSmsSendingStatus(status, phone);
            }
        }

        /// <summary>
        /// Builds one key per phone and order: phone 555 and order 42 give SMS_555_42, so the SMS
        /// history of each order is kept apart.
        /// </summary>
        private string GetSmsSendingStatusKey(string orderId, string phone)
        {
            return $"SMS_{phone}_{orderId}";
        }

        /// <summary>
        /// Compares the stored status code with the current one. No stored value, or a different
        /// code, returns false so the SMS is sent; the same code returns true. A lookup that throws
        /// also returns true, so no SMS goes out when the store can't be read.
        /// </summary>
        private bool IsSmsSent(OrderStatusResponse status, string phone)
        {
            PluginContext.Log.Info($"Check SMS senging. Phone: {phone}, status: {status.StatusCode}, order: {status.OrderId} ");
            try
            {
                var lastDriverStatus = PluginContext.Operations.TryGetCustomData(GetSmsSendingStatusKey(status.OrderId, phone));
                PluginContext.Log.Info("Last status: " + lastDriverStatus);
                if (string.IsNullOrEmpty(lastDriverStatus) || status.StatusCode.ToString() != lastDriverStatus)
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Stores the status code as text under the SMS key, overwriting the previous code, so a
        /// later different status is sent again.
        /// </summary>
        private void UpdateSmsSendingStatus(OrderStatusResponse status, string phone)
        {
            PluginContext.Log.Info($"Update SMS senging status. Phone: {phone}, status: {status.StatusCode}, order: {status.OrderId} ");
            PluginContext.Operations.AddOrUpdateCustomData(GetSmsSendingStatusKey(status.OrderId, phone), status.StatusCode.ToString());
        }

        /// <summary>
        /// Drops the SMS record once the order is delivered, ignoring any failure.
        /// </summary>
        private void RemoveSmsStatus(string orderId, string phone)
        {
            try
            {
                PluginContext.Log.Info($"Remove SMS senging. Phone: {phone}, order: {orderId} ");
                PluginContext.Operations.TryRemoveCustomData(GetSmsSendingStatusKey(orderId, phone));
            }
            catch
            { 
            }
        }

        private FleetListResponse TryGetFleetList()
        {
            return _httpClient.GetFleetList();
        }

        /// <summary>
        /// Returns false for a null response, a null fleet list or an empty one; ProcessBooking
        /// then warns and resets the courier.
        /// </summary>
        private bool CheckFleetResponse(FleetListResponse fleetList)
        {
            if((fleetList == null) || (fleetList.Fleets == null) || (fleetList.Fleets.Count() == 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries each fleet in list order and stops at the first A200. With fleets F1, F2 and F3
        /// where F2 answers A200, it returns F2's request and response and never queries F3. If no
        /// fleet answers A200, it returns the last fleet's pair.
        /// </summary>
        private KeyValuePair<FleetFeasibilityRequest, FleetFeasibilityResponse> TryGetFleetFeasibility(IDeliveryOrder deliveryOrder, FleetListResponse fleetListResponse)
        {
            var hostRestaurantCityName = PluginContext.Operations.GetHostRestaurant()?.LegalAddressDetailed?.City;

            FleetFeasibilityRequest fleetFeasibilityRequest = new FleetFeasibilityRequest();
            FleetFeasibilityResponse fleetFeasibilityResponse = new FleetFeasibilityResponse();

            foreach (var fleet in fleetListResponse.Fleets)
            {
                fleetFeasibilityRequest = CreateFleetFeasibilityRequest(deliveryOrder, fleet.FleetId);
                fleetFeasibilityResponse = TryGetFleetFeasibility(fleetFeasibilityRequest);

                if (fleetFeasibilityResponse.Status == "A200")
                {
                    break;
                }
            }
            return new KeyValuePair<FleetFeasibilityRequest, FleetFeasibilityResponse>(fleetFeasibilityRequest, fleetFeasibilityResponse);
        }

        /// <summary>
        /// Pickup coordinates and both timeouts come from settings, and the delivery points come
        /// from the order. OrderInfo is left unset.
        /// </summary>
        private FleetFeasibilityRequest CreateFleetFeasibilityRequest(IDeliveryOrder deliveryOrder, string fleetId)
        {
            return new FleetFeasibilityRequest()
            {
                OrderId = deliveryOrder.Id.ToString(),
                FleetId = fleetId,
                Pickup = new Pickup(Settings.Default.PickupLon, Settings.Default.PickupLat),
                Delivery = DeliveryOrderHelper.GetDeliveryPoints(deliveryOrder),
                DeliveryTimeout = Settings.Default.DeliveryWaitTimeOutInSec,
                PickupTimeout = Settings.Default.PickupWaitTimeOutInSec
            };
        }

        private FleetFeasibilityResponse TryGetFleetFeasibility(FleetFeasibilityRequest fleetFeasibilityRequest)
        {
            return _httpClient.GetFleetFeasibility(fleetFeasibilityRequest);
        }

        /// <summary>
        /// Copies the feasibility request into a BookingRequest, so the booking carries the same
        /// order, fleet, points and timeouts as the accepted check.
        /// </summary>
        private BookingResponse TryMakeBooking(FleetFeasibilityRequest fleetFeasibilityRequest)
        {
            BookingRequest bookingRequest = CreateBookingRequest(fleetFeasibilityRequest);
            return TryMakeBooking(bookingRequest);
        }

        private BookingRequest CreateBookingRequest(FleetFeasibilityRequest fleetFeasibilityRequest)
        {
            return new BookingRequest(fleetFeasibilityRequest);
        }

        private BookingResponse TryMakeBooking(BookingRequest bookingRequest)
        {
            return _httpClient.MakeBooking(bookingRequest);
        }

        /// <summary>
        /// Asks for an order number, and does nothing for any result other than a number. A stored
        /// booking found by that number gets a popup with its current status and pickup PIN, and a
        /// number with no booking gets the not-found popup. Exceptions appear as an error popup.
        /// </summary>
        internal void CheckDelyveryOrderStatus(IViewManager vm)
        {
            if (vm.ShowInputDialog(Resources.CheckOrderNum, InputDialogTypes.Number, null, null, null) is NumberInputDialogResult numberInputDialogResult)
            {
                try
                {
                    OrderEntity orderEntity = _storageHelper.TryGetOrderByNum(numberInputDialogResult.Number);
                    if (orderEntity != null)
                    { 
                        OrderStatusResponse orderStatusResponse = TryGetOrderStatus(orderEntity.OrderId.ToString());
                        if (orderStatusResponse != null)
                        {
                            vm.ShowOkPopup(string.Format(Resources.ObdetraDeliveryInfoHeader, orderEntity.Number), Resources.OrderStatusString + " " + orderStatusResponse.OrderStatus + Environment.NewLine + Resources.PickupString + " " + orderStatusResponse.PickupPin, null);
                        }
                        else
                        {
                            vm.ShowErrorPopup("ex.Message", null);
                        }
                    }
                    else
                    {
                        vm.ShowOkPopup(string.Format(Resources.ObdetraDeliveryInfoHeader, numberInputDialogResult.Number), string.Format(Resources.BookingNotFound, numberInputDialogResult.Number), null);
                    }
                }
                catch (Exception ex)
                {
                    vm.ShowErrorPopup(ex.Message, null);
                }
            }
        }

        /// <summary>
        /// Runs in parallel for each tracked id. It stores the fetched status, then acts on the
        /// status code. Every exception is logged and swallowed, so one failing order does not end
        /// the Parallel.ForEach pass.
        /// </summary>
        internal void TryUpdateOrderStatus(Guid orderId)
        {
            try
            { 
                PluginContext.Log.Info($"TryUpdateOrderStatus started for order {orderId}");
                IDeliveryOrder deliveryOrder = PluginContext.Operations.TryGetDeliveryOrderById(orderId);
                OrderStatusResponse orderStatus = TryGetOrderStatus(orderId.ToString());
                _storageHelper.CreateExternalOrderEntity(deliveryOrder, orderStatus);
                _storageHelper.UpdateExternalDeliveryStatus(orderId, orderStatus);

                IClient client = null;

                switch ((ObdetraOrderStatus)orderStatus.StatusCode)
                {
                    // Both waiting-for-pickup and booked show the waiting notification with the
                    // pickup PIN.
                    case ObdetraOrderStatus.WaitingPickup:
                    case ObdetraOrderStatus.OrderBooked:
                        PluginContext.Operations.AddNotificationMessage(string.Format(Resources.OttobotWaiting ?? string.Empty, deliveryOrder.Number, Environment.NewLine, orderStatus.OrderStatus, orderStatus.PickupPin), Resources.WelneTor);   
                        break;
                    // After pickup, the delivery PIN is shown and sent by SMS, and the order data
                    // is updated.
                    case ObdetraOrderStatus.OrderPickedUp:
                        PluginContext.Operations.AddNotificationMessage(string.Format(Resources.OttobotAssigned ?? string.Empty, Environment.NewLine, orderStatus.OrderStatus, orderStatus.DeliveryPin), Resources.WelneTor);
                        DeliveryOrderHelper.TryGetClient(deliveryOrder, out client);
                        SendSMSMessage(orderStatus, client, sendOnce: true);
                        DeliveryOrderHelper.UpdateOrderData(deliveryOrder.Id, orderStatus);
                        break;
                    // The order stays tracked, and is polled again next round, unless
                    // SetOrderDelivered returns true. The SMS record is cleared either way.
                    case ObdetraOrderStatus.OrderDelivered:
                        if (DeliveryOrderHelper.SetOrderDelivered(orderId))
                        {
                            RemoveOrderFromBookedList(orderId);
                        }
                        DeliveryOrderHelper.TryGetClient(deliveryOrder, out client);
                        RemoveSmsStatus(orderStatus.OrderId, client.Phones.FirstOrDefault().Value);
                        break;
                    // Only an SMS is sent here, and SendSMSMessage skips it when this status was
                    // already sent for this order and phone.
                    case ObdetraOrderStatus.WaitingDropoff:
                        DeliveryOrderHelper.TryGetClient(deliveryOrder, out client);
                        SendSMSMessage(orderStatus, client, sendOnce: true);
                        break;
                    default: break;
                }
                PluginContext.Log.Info($"TryUpdateOrderStatus finished for order {deliveryOrder.Id}");
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                {
                    message += ": " + ex.InnerException.Message;
                }
                PluginContext.Log.Error(message);
            }
        }

        /// <summary>
        /// Runs forever. It copies _orders under its lock before each round so it can be changed
        /// during the parallel pass, then waits StatusCheckerDelay seconds.
        /// </summary>
        internal async Task StartStatusChecker()
        {
            while (true)
            {
                PluginContext.Log.Info($"StatusChecker start. Orders to check {_orders.Count}");
                List<Guid> orders;
                lock (_orders)
                {
                    orders = _orders.ToList();
                }
                // Parallel.ForEach blocks until every update in the round has finished, so a round
                // never overlaps the next one.
                Parallel.ForEach(orders, TryUpdateOrderStatus);
                PluginContext.Log.Info("StatusChecker finish");
                await Task.Delay(TimeSpan.FromSeconds(StatusCheckerDelay));
            }
        }

        private OrderStatusResponse TryGetOrderStatus(string orderId)
        {
            return _httpClient.GetOrderStatus(orderId);
        }

        /// <summary>
        /// Cancels the booking on the remote side. Only an A200 reply shows the notification,
        /// removes the id from _orders and deletes the order data. Any other reply does nothing,
        /// and exceptions from the call reach the caller.
        /// </summary>
        internal void TryCancelBooking(IDeliveryOrder deliveryOrder)
        {
            Guid orderId = DeliveryOrderHelper.GetOrderId(deliveryOrder);
            CancelResponse canceled = _httpClient.CancelBooking(orderId.ToString());
            if (canceled != null && canceled.Status == "A200")
            {
                PluginContext.Operations.AddNotificationMessage(string.Format(Resources.ObdetraDeliveryCanceled ?? string.Empty, deliveryOrder.Number, Environment.NewLine, canceled.Message), Resources.WelneTor);
                RemoveOrderFromBookedList(orderId);
                DeliveryOrderHelper.DeleteOrderData(orderId);
            }
        }
    }
}
