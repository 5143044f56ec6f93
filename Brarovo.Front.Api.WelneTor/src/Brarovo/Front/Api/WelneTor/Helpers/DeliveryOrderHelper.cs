/*
 * Helpers that decide which delivery orders the plugin tracks, and that write results back onto
 * those orders. The read-only checks look at an order's status, courier, coordinates and revision,
 * often together with a caller-owned set of processed order ids that may be shared across threads.
 * The write methods share one pattern. Each logs in once through GetCredentials, then runs inside
 * ExecuteContinuousOperation. There it fetches the order again by id, builds a single edit session
 * and submits it, retrying on lock and modification exceptions. The latest status reply is kept on
 * the order as JSON in external data, and a readable robot summary is kept under a second key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.WelneTor.Models;
using Brarovo.Front.Api.WelneTor.Properties;
using Brarovo.Front.Api.UI;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.WelneTor.Helpers
{
    /// <summary>
    /// Класс-помначников для зказа на доставку.
    /// </summary>
    internal static class DeliveryOrderHelper
    {
        /// <summary>
        /// Number of retries, not attempts: because the loops test tryCount &lt;=
        /// DefaultRetryCount, a value of 3 allows four attempts (tryCount 0, 1, 2 and 3).
        /// </summary>
        private const int DefaultRetryCount = 3;
        /// <summary>
        /// Pause after each failed attempt, made with Thread.Sleep, so the calling thread blocks;
        /// four failures in a row cost 4 × 3000 ms = 12 s of sleeping.
        /// </summary>
        private const int DefaultRetryTimeoutMs = 3000;
        /// <summary>
        /// External-data key under which AddOrUpdateOrderState stores the last OrderStatusResponse
        /// as JSON; IsNewOrder treats any value under this key as proof that the order was handled
        /// before.
        /// </summary>
        private const string EXTERNAL_STATUS_KEY = "ObdetraStatus";
        /// <summary>
        /// External-data key for the plain-text robot, cabin and delivery-pin summary; it is
        /// written only when a status carries a RobotId, and DeleteOrderData removes it together
        /// with the status key.
        /// </summary>
        private const string EXTERNAL_CUSTOMERINFO_KEY = "ObdetraCustomerInfo";

        /// <summary>
        /// Проверяет был ли заказ добавлен ранее.
        /// </summary>
        /// <param name="deliveryOrder">Анализируемый заказ на доставку.</param>
        /// <param name="orders">Множество, хранящее идентификаторы заказов, обработанных ранее.</param>
        /// <returns>Возращает флаг - является ли данный заказ не обработанным ранее.</returns>
        internal static bool IsNewOrder(IDeliveryOrder deliveryOrder, HashSet<Guid> orders)
        {
            string orderStatus = null;
            try
            {
                // Any exception while reading the stored status is swallowed, which leaves
                // orderStatus null; the order is then judged only by the id set and its delivery
                // status.
                orderStatus = PluginContext.Operations.TryGetOrderExternalDataByKey(deliveryOrder, EXTERNAL_STATUS_KEY);
            }
            catch { }
            // Adds orders that already carry a status to the set, so they never count as new
            // again. The set is changed under its lock, as the processor does.
            if (orderStatus != null && !orders.Contains(deliveryOrder.Id))
            {
                lock (orders)
                {
                    orders.Add(deliveryOrder.Id);
                }
            }
            // The method never adds an order it judges new; only orders that already have a stored
            // status are added above. Example: an order with stored status data on its first call
            // is added to the set and returns false, while one without stored data returns true
            // unless it is Cancelled, Delivered or Closed.
            var isNewOrder = !orders.Contains(deliveryOrder.Id) && IsOrderSuitableByDeliveryStatus(deliveryOrder.DeliveryStatus);
            
            PluginContext.Log.Info($"IsNewOrder :: order id is {deliveryOrder.Id}, result is {isNewOrder}");
            return isNewOrder;
        }

        /// <summary>
        /// Проверяет статус доставки.
        /// Функция не учитывает состояния OnWay || Waiting.
        /// </summary>
        /// <param name="deliveryStatus">Статус доставки.</param>
        /// <returns>Флаг подходящести статуса.</returns>
        internal static bool IsOrderSuitableByDeliveryStatus(DeliveryStatus deliveryStatus)
        {
            // Every status other than these three passes, so an order that is already OnWay or
            // Waiting can still count as new.
            return deliveryStatus != DeliveryStatus.Cancelled &&
                   deliveryStatus != DeliveryStatus.Delivered &&
                   deliveryStatus != DeliveryStatus.Closed;
        }

        /// <summary>
        /// Запрашивает клиента заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="client">Найденный клиент, если таковой есть.</param>
        /// <returns>Флаг удачности.</returns>
        internal static bool TryGetClient(IDeliveryOrder order, out IClient client)
        {
            PluginContext.Log.Info($"TryGetClient started :: order id is {order.Id}");
            client = null;
            try
            {
                // Only the first entry of CustomerIds is looked up; any further customers on the
                // order are ignored.
                client = PluginContext.Operations.TryGetClientById(order.CustomerIds.FirstOrDefault());
                if (client == null)
                {
                    PluginContext.Log.Info($"TryGetClient :: client is null");
                    return false;
                }
                // When the phone check fails, false is returned but the out parameter still holds
                // the found client, so callers must go by the return value alone.
                if (client.Phones == null || (client.Phones != null && client.Phones.Count == 0))
                {
                    PluginContext.Log.Info($"TryGetClient :: No client's phone");
                    return false;
                }
                PluginContext.Log.Info($"TryGetClient :: client.id: {client?.Id}, client.Name: {client?.Name}, client.Phone: {client?.Phones?.FirstOrDefault()?.Value}");
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the checks is logged and turned into false
                // rather than thrown.
                PluginContext.Log.Error($"TryGetClient :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Строит модель необходимую для создания DeliveryOrder.
        /// </summary>
        /// <param name="deliveryOrder">Анализируемый заказ доставки.</param>
        /// <returns>Модель DeliveryPoints необходимую для создания DeliveryOrder.</returns>
        internal static Models.Delivery GetDeliveryPoints(IDeliveryOrder deliveryOrder)
        {
            // Reading Value on a null nullable coordinate throws InvalidOperationException, so
            // HasDeliveryPoints must be true before this is called; longitude is passed first,
            // latitude second.
            return new Models.Delivery(deliveryOrder.Longitude.Value, deliveryOrder.Latitude.Value);
        }
        
        /// <summary>
        /// Сбрасывает курьера у заказа.
        /// </summary>
        /// <param name="deliveryOrder">Анализируемый заказ доставки.</param>
        internal static void ResetCourier(IDeliveryOrder deliveryOrder, string message)
        {
            PluginContext.Log.Info($"ResetCourier started :: order id is {deliveryOrder.Id}");
            // Credentials are taken once, before the retry loop, and reused for every attempt;
            // GetCredentials rethrows AuthenticationException, so a failed login stops the call
            // before any edit is made.
            var credentials = PluginContext.Operations.GetCredentials();

            PluginContext.Operations.ExecuteContinuousOperation(operations =>
            {
                var warningWasShown = false;
                var isSync = false;
                var tryCount = 0;
                // An order that is not found ends the loop at once, with nothing changed; only the
                // lock and modification exceptions cost a retry.
                while (!isSync && tryCount <= DefaultRetryCount)
                {
                    try
                    {
                        // The order is fetched again on each attempt, so edits apply to its
                        // current state rather than to the possibly stale instance the caller
                        // passed in.
                        var order = operations.TryGetDeliveryOrderById(deliveryOrder.Id);
                        if (order != null)
                        {
                            // The courier is cleared, the problem flag is set and the message
                            // becomes the problem comment, all in one session, so one
                            // SubmitChanges saves the three edits together.
                            var editSession = operations.CreateEditSession();
                            editSession.ChangeDeliveryCourier(false, order, null);
                            editSession.ChangeDeliveryProblemStatus(true, order);
                            editSession.ChangeDeliveryProblemComment(message, order);
                            operations.SubmitChanges(editSession, credentials);
                            isSync = true;
                            break;
                        }
                        break;
                    }
                    catch (EntityAlreadyInUseException ex)
                    {
                        PluginContext.Log.Error($"ResetCourier :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        if (!warningWasShown)
                        {
                            // The warning is shown at most once per call, however many attempts
                            // hit EntityAlreadyInUseException.
                            operations.AddWarningMessage(Resources.CloseOrderScreenWrn, Resources.WelneTor, TimeSpan.FromSeconds(15));
                            warningWasShown = true;
                        }
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityModifiedException ex)
                    {
                        PluginContext.Log.Error($"ResetCourier :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityUsingException ex)
                    {
                        PluginContext.Log.Error($"ResetCourier :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                }
            });
        }

        /// <summary>
        /// Обновляет дополнительные данные ордера.
        /// </summary>
        /// <param name="deliveryOrderId">Id ордера.</param>
        /// <param name="status">Статус.</param>
        internal static void UpdateOrderData(Guid deliveryOrderId, OrderStatusResponse status)
        {
            PluginContext.Log.Info($"UpdateOrderExternalData started :: order id is {deliveryOrderId}");
            // Credentials are taken once outside the operation and reused on every retry, as in
            // the other write methods.
            var credentials = PluginContext.Operations.GetCredentials();

            PluginContext.Operations.ExecuteContinuousOperation(operations =>
            {
                var warningWasShown = false;
                var isSync = false;
                var tryCount = 0;
                while (!isSync && tryCount <= DefaultRetryCount)
                {
                    try
                    {
                        var order = operations.TryGetDeliveryOrderById(deliveryOrderId);
                        if (order != null)
                        {
                            // The stored JSON is the status written by an earlier
                            // AddOrUpdateOrderState call; malformed JSON makes DeserializeObject
                            // throw, and that exception is not among those caught below, so it
                            // leaves the lambda.
                            var storedData = operations.TryGetOrderExternalDataByKey(order, EXTERNAL_STATUS_KEY);
                            if (!string.IsNullOrEmpty(storedData))
                            {
                                var actualData = JsonConvert.DeserializeObject<OrderStatusResponse>(storedData);
                                // Only Status, StatusCode, OrderStatus, CabinId and RobotId are
                                // compared. Example: a new reply that differs only in PickupPin,
                                // CurrentLat or LastUpdate counts as equal, and nothing is
                                // written.
                                if (actualData != null &&
                                    actualData.Status == status.Status &&
                                    actualData.StatusCode == status.StatusCode &&
                                    actualData.OrderStatus == status.OrderStatus && actualData.CabinId == status.CabinId &&
                                    actualData.RobotId == status.RobotId)
                                {
                                    // An equal stored status ends the loop without writing; isSync
                                    // stays false, but the break exits the loop anyway.
                                    break;
                                }
                                else
                                {
                                    AddOrUpdateOrderState(status, operations, credentials, order);
                                    isSync = true;
                                    break;
                                }                                    
                            }
                            else
                            {
                                // With no stored status yet, the reply is always written.
                                AddOrUpdateOrderState(status, operations, credentials, order);
                                isSync = true;
                                break;
                            }
                        }
                        // An order that is not found ends the loop, with nothing written.
                        break;
                    }
                    catch (EntityAlreadyInUseException ex)
                    {
                        PluginContext.Log.Error($"UpdateOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        if (!warningWasShown)
                        {
                            operations.AddWarningMessage(Resources.CloseOrderScreenWrn, Resources.WelneTor, TimeSpan.FromSeconds(15));
                            warningWasShown = true;
                        }
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityModifiedException ex)
                    {
                        PluginContext.Log.Error($"UpdateOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityUsingException ex)
                    {
                        PluginContext.Log.Error($"UpdateOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                }
            });
        }

        private static void AddOrUpdateOrderState(OrderStatusResponse status, IOperationService operations, Brarovo.Front.Api.Data.Security.ICredentials credentials, IDeliveryOrder order)
        {
            // Everything below goes into one edit session and is saved by the single SubmitChanges
            // at the end.
            var editSession = operations.CreateEditSession();
            // The old value is deleted before the new one is added, so the status key ends up
            // holding only the latest reply.
            editSession.DeleteOrderExternalData(EXTERNAL_STATUS_KEY, order);
            editSession.AddOrderExternalData(EXTERNAL_STATUS_KEY, JsonConvert.SerializeObject(status), false, order);
            // The pickup pin is appended only when the comment does not already contain it, so
            // repeated status updates with the same pin do not add it twice.
            if (!string.IsNullOrEmpty(status.PickupPin) && !order.Comment.Contains(status.PickupPin))
            {
                editSession.ChangeDeliveryComment(order.Comment + $" Obdetra pickup pin is: {status.PickupPin}", order);
            }
            if(!string.IsNullOrEmpty(status.RobotId))
            {
                // The summary joins RobotId, CabinId and DeliveryPin on separate lines using
                // Environment.NewLine.
                editSession.AddOrderExternalData(EXTERNAL_CUSTOMERINFO_KEY, $"RobotId - {status.RobotId}{Environment.NewLine}CabinId - {status.CabinId}" +
                    $"{Environment.NewLine}Delivery pin - {status.DeliveryPin}", false, order);
            }
            operations.SubmitChanges(editSession, credentials);
        }

        /// <summary>
        /// Удаляет дополнительные данные ордера.
        /// </summary>
        /// <param name="deliveryOrderId">Id ордера.</param>
        internal static void DeleteOrderData(Guid deliveryOrderId)
        {
            PluginContext.Log.Info($"DeleteOrderExternalData started :: order id is {deliveryOrderId}");
            // Credentials are taken once before the retry loop and reused for every attempt.
            var credentials = PluginContext.Operations.GetCredentials();

            PluginContext.Operations.ExecuteContinuousOperation(operations =>
            {
                var warningWasShown = false;
                var isSync = false;
                var tryCount = 0;
                // Besides the lock exceptions, InvalidOperationException and an order that is not
                // found end the loop at once with no retry.
                while (!isSync && tryCount <= DefaultRetryCount)
                {
                    try
                    {
                        var order = operations.TryGetDeliveryOrderById(deliveryOrderId);
                        if (order != null)
                        {
                            var editSession = operations.CreateEditSession();
                            // Both keys are removed in the same session, so the status JSON and
                            // the summary disappear together in one submit.
                            editSession.DeleteOrderExternalData(EXTERNAL_STATUS_KEY, order);
                            editSession.DeleteOrderExternalData(EXTERNAL_CUSTOMERINFO_KEY, order);
                            operations.SubmitChanges(editSession, credentials);
                            isSync = true;
                            break;
                        }
                        break;
                    }
                    catch (EntityAlreadyInUseException ex)
                    {
                        PluginContext.Log.Error($"DeleteOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        if (!warningWasShown)
                        {
                            operations.AddWarningMessage(Resources.CloseOrderScreenWrn, Resources.WelneTor, TimeSpan.FromSeconds(15));
                            warningWasShown = true;
                        }
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityModifiedException ex)
                    {
                        PluginContext.Log.Error($"DeleteOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityUsingException ex)
                    {
                        PluginContext.Log.Error($"DeleteOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (InvalidOperationException ex)
                    {
                        PluginContext.Log.Error($"DeleteOrderExternalData :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Изменение состояния доставки на доставлено.
        /// </summary>
        /// <param name="orderId">Id заказа на доставку.</param>
        internal static bool SetOrderDelivered(Guid orderId)
        {
            PluginContext.Log.Info($"SetOrderDelivered started :: order id is {orderId}");

            var credentials = PluginContext.Operations.GetCredentials();
            // The bool returned by the lambda is what ExecuteContinuousOperation hands back to the
            // caller here.
            return PluginContext.Operations.ExecuteContinuousOperation(operations =>
            {
                var warningWasShown = false;
                var isSync = false;
                var tryCount = 0;
                while (!isSync && tryCount <= DefaultRetryCount)
                {
                    try
                    {
                        var deliveryOrder = operations.TryGetDeliveryOrderById(orderId);
                        // Only an order that is OnWay is marked delivered; a missing order, or one
                        // in any other status, is left untouched.
                        if (deliveryOrder != null && deliveryOrder.DeliveryStatus == DeliveryStatus.OnWay)
                        {
                            var editSession = operations.CreateEditSession();
                            editSession.SetDeliveryDelivered(deliveryOrder);
                            operations.SubmitChanges(editSession, credentials);

                            // The notification follows SubmitChanges, so it is shown only once the
                            // change is saved.
                            operations.AddNotificationMessage(
                                string.Format(Resources.OrderDeliveredString ?? "", deliveryOrder.Number),
                                Resources.WelneTor, TimeSpan.FromSeconds(15));
                        }
                        // isSync becomes true whenever the try block finishes, also when the order
                        // was missing or not OnWay, so true means no retryable exception occurred,
                        // not that the status changed.
                        isSync = true;
                        break;
                    }
                    catch (EntityAlreadyInUseException ex)
                    {
                        PluginContext.Log.Error($"SetOrderDelivered :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        if (!warningWasShown)
                        {
                            operations.AddWarningMessage(Resources.CloseOrderScreenWrn, Resources.WelneTor, TimeSpan.FromSeconds(15));
                            warningWasShown = true;
                        }
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityModifiedException ex)
                    {
                        PluginContext.Log.Error($"SetOrderDelivered :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                    catch (EntityUsingException ex)
                    {
                        PluginContext.Log.Error($"SetOrderDelivered :: Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                        tryCount++;
                        Thread.Sleep(DefaultRetryTimeoutMs);
                    }
                }
                // False comes back only after all four attempts hit one of the three caught
                // exceptions.
                return isSync;
            });
        }

        /// <summary>
        /// Возвращает Id ордера или его родителя, если он есть.
        /// </summary>
        /// <param name="deliveryOrder">Заказ.</param>
        /// <returns>Id ордера или его родителя, если он есть.</returns>
        internal static Guid GetOrderId(IDeliveryOrder deliveryOrder)
        {
            // For an order with a StornedOrderId, the parent id is returned, so an order and the
            // order it replaces map to the same id.
            return deliveryOrder.StornedOrderId ?? deliveryOrder.Id;
        }

        /// <summary>
        /// Проверяет состояние ревизии заказа.
        /// </summary>
        /// <param name="deliveryOrder">Заказ.</param>
        /// <returns>Флаг изменения ревизии.</returns>
        internal static bool CheckOrderRevision(IDeliveryOrder deliveryOrder)
        {
            // RevisionTo of the changes since the order's own revision is the newest known
            // revision. Example: an order at revision 10 with RevisionTo 12 is stale and yields
            // false; only equal values yield true.
            var maxRevision = PluginContext.Operations.GetChangedDeliveryOrders(deliveryOrder.Revision).RevisionTo;
            if (deliveryOrder.Revision != maxRevision)
            {
                PluginContext.Log.Info($"CheckOrderRevision :: order id is {deliveryOrder.Id}. Revision {deliveryOrder.Revision} != {maxRevision} (MaxRevision)");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Проверка подходящести курьера на основании настроек конфигурации.
        /// </summary>
        /// <param name="deliveryOrder">Заказ.</param>
        /// <returns>Результат проверки.</returns>
        internal static bool IsCourierSuitable(IDeliveryOrder deliveryOrder)
        {
            var courier = deliveryOrder.Courier;
            // Both names are lowered before comparing, so the match ignores case; an order with no
            // courier gives null, which does not equal the configured name, so it is not suitable.
            var isSuitable = courier?.Name.ToLower() == Settings.Default.Courier.ToLower();
            PluginContext.Log.Info($"IsCourierSuitable :: order id is {deliveryOrder.Id}, result is {isSuitable}, selected courier {courier?.Name}");
            return isSuitable;
        }

        /// <summary>
        /// Проверка подходящести заказа с углами доставки.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <returns>Результат проверки.</returns>
        internal static bool HasDeliveryPoints(IDeliveryOrder order)
        {
            PluginContext.Log.Info($"HasDeliveryPoints :: order id is {order.Id}, " +
                $"Longitude is {order.Longitude?.ToString() ?? "Unknown"}, " +
                $"Longitude is {order.Latitude?.ToString() ?? "Unknown"}");
            // Both coordinates must be present; an order with only one of them fails the check.
            return order.Longitude != null && order.Latitude != null;
        }
        
        /// <summary>
        /// Проверяет является ли данный заказ не отказанным.
        /// </summary>
        /// <param name="deliveryOrder">Анализируемый заказ на доставку.</param>
        /// <returns>Возращает результат проверки.</returns>
        internal static bool IsCanceledOrder(IDeliveryOrder deliveryOrder, HashSet<Guid> orders)
        {
            // All three conditions must hold, and the set is searched by the parent id
            // (StornedOrderId), not by the order's own id; a cancelled order without
            // StornedOrderId is never reported.
            var isCancelled = deliveryOrder.DeliveryStatus == DeliveryStatus.Cancelled
                              && deliveryOrder.StornedOrderId.HasValue && orders.Contains(deliveryOrder.StornedOrderId.Value);
            PluginContext.Log.Info($"IsCanceledOrder :: order id is {deliveryOrder.Id}, result is {isCancelled}");
            return isCancelled;
        }

        /// <summary>
        /// Проверяет, был сменен ли курьер у отслеживаемого заказа.
        /// </summary>
        /// <param name="deliveryOrder">Заказ.</param>
        /// <param name="orders">Множество, хранящее идентификаторы заказов, обработанных ранее.</param>
        /// <returns>Результат проверки.</returns>
        internal static bool IsCourierChanged(IDeliveryOrder deliveryOrder, HashSet<Guid> orders)
        {
            var courier = deliveryOrder.Courier;
            // This is the reverse of IsCourierSuitable, limited to tracked ids: an order in the
            // set whose courier name differs from the setting, or that has no courier at all,
            // counts as changed.
            var isChanged = courier?.Name.ToLower() != Settings.Default.Courier.ToLower() && orders.Contains(deliveryOrder.Id);
            PluginContext.Log.Info($"IsCourierChanged :: order id is {deliveryOrder.Id}, result is {isChanged}, selected courier {courier?.Name}");
            return isChanged;
        }
    }
}
