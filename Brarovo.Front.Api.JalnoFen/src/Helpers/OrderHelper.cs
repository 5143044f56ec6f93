/*
 * Turns point-of-sale orders and kitchen orders into the customer, item-category, source and
 * custom-field values of the CALVAVEX models, and decides which orders qualify. A caller usually
 * checks a kitchen order with IsKitchenOrderProcessed and then CheckOrderValidity, which loads the
 * base order, resolves its client or delivery contact, and requires a customer, a phone and a
 * non-delivery service type. The caller then records the kitchen order with AddOrderPrepared so it
 * is not reported twice. The builders GetItems, GetCustomer, GetOrderSource, GetPaymentMethod and
 * GetCustomFields read live data through PluginContext.Operations.
 */
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.Models;
using Brarovo.Front.Api.JalnoFen.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Item = Brarovo.Front.Api.JalnoFen.CALVAVEX.Models.Item;

namespace Brarovo.Front.Api.JalnoFen.Helpers
{
    /// <summary>
    /// Stateless helper: every member is static, and the caller owns the list of prepared kitchen
    /// order ids that is passed in.
    /// </summary>
    internal sealed class OrderHelper
    {
        private const string DEFAULT_ORDER_SOURCE_CATEGORY = "Online";
        private const string DEFAULT_KEY_CUSTOM_PHONE = "phoneNumber";
        /// <summary>
        /// Key under which GetCustomFields stores the order's discount amount.
        /// </summary>
        private const string DEFAULT_KEY_CUSTOM_FIELDS = "total_discount";
        /// <summary>
        /// Maps an output menu category to the product group names that select it. Group names are
        /// compared case-insensitively, so "Pizzas" and "PIZZAS" both give "Pizza".
        /// </summary>
        static readonly Dictionary<string, List<string>> _menuCategories = new Dictionary<string, List<string>>
        {
            {"Pizza", new List<string> {"PIZZA", "PIZZAS"}},
            {"Sides", new List<string> {"SIDES" }},
            {"Drinks", new List<string> {"BEVERAGES"}},
            {"Rice", new List<string> {"RICE" }},
            {"Pasta", new List<string> {"PASTA" }},
            {"Soup", new List<string> {"SOUP" }},
            {"Desserts", new List<string> {"DESSERTS" }},
            {"Papadia", new List<string> {"PAPADIAS" }},
            {"Combos", new List<string> {"COMBO", "COMBOS"}},
        };
        /// <summary>
        /// Maps an output order source category to client marketing source names, compared
        /// case-insensitively. A client with no marketing source is treated as "online", which
        /// falls in "Online".
        /// </summary>
        static readonly Dictionary<string, List<string>> _orderSourceCategory = new Dictionary<string, List<string>>
        {
            {"Online", new List<string> {"online", "web", "web-mobile", "api", "яндекс.алиса", "jai", "telegrambot", "orders@shop.example", "NULL" } },
            {"Telephone", new List<string> {"telephone", "callcenter", "call_center", "call to store", "call center"} },
            {"In Store", new List<string> {"in_store", "terminal", "In Store", "store take away", "Store Takeaway"} },
            {"Mobile App", new List<string> {"app", "ios v2", "android v2", "Mobile App" } },
            {"Third Party Delivery", new List<string> {"aggregator", "d", "яндекс.еда", "z", "odbed.ru", "l", "stillhot", "edo",
                "eat easily", "talabat", "entertainer", "goupon", "talabat go", "deliveroo go", "careem go", "lunchon", "smiles", "instashop",
                "noon food", "yalla veggie", "deliveroo marketplace", "careem marketplace", "cari", "Mrsool", "Chefz", "ToYou", "Chatfood", "Noon Food",
                "Cari", "Tkhyar", "Hungerstation", "Jahez", "CareemNow", "Third Party Delivery"} }
        };

        internal static bool IsKitchenOrderProcessed(IKitchenOrder kitchenOrder, List<Guid> preparedOrders)
        {
            // All() is true for an empty sequence, so a kitchen order whose items are all deleted,
            // or that has no items, counts as completed.
            bool isOrderCompleted = kitchenOrder.Items.Where(item => !item.Deleted).
                All(item => item.ProcessingStatus == KitchenOrderItemProcessingStatus.ReadyToServe ||
                     item.ProcessingStatus == KitchenOrderItemProcessingStatus.Served);
            // True when the kitchen order's id is not yet in the list. Callers get true only for an
            // order that is finished and not already recorded.
            bool isNotYetRecorded = !preparedOrders.Contains(kitchenOrder.Id);
            PluginContext.Log
                .Info($"Function IsKitchenOrderProcessed :: IKitchenOrder.Number : {kitchenOrder.Number}. " +
                      $"IKitchenOrder.id: {kitchenOrder.Id}. isOrderCompleted: {isOrderCompleted}. isNotYetRecorded: {isNotYetRecorded}. " +
                      $"Result is {isOrderCompleted & isNotYetRecorded}");
            // The non-short-circuit & is used here, and both flags are already computed so the log
            // line can show each of them.
            return isOrderCompleted & isNotYetRecorded;
        }

        internal static bool IsOrderToExclude(string argument, StringCollection excludeFilter)
        {
            if (string.IsNullOrWhiteSpace(argument)) return false;
            // Only whole-string matches count, ignoring case but not surrounding spaces. For
            // example, "WEB" matches a filter entry "web", but " web" does not.
            return excludeFilter.Cast<string>().Any(item => item.ToLower() == argument.ToLower());
        }

        internal static string GetOrderSource(IOrder order)
        {
            // With no customer ids, FirstOrDefault yields Guid.Empty, and the lookup is expected
            // to find no client.
            var client = PluginContext.Operations.TryGetClientById(order.CustomerIds.FirstOrDefault());
            var marketingSourceName = client?.MarketingSource?.Name.ToLower() ?? DEFAULT_ORDER_SOURCE_CATEGORY.ToLower();

            // Returns the first category whose list contains the lowered name. For example, "Call
            // Center" becomes "call center", which gives "Telephone". An unlisted name gives the
            // default pair, so the result is null.
            return _orderSourceCategory.FirstOrDefault(x => x.Value.Any(r => r.ToLower() == marketingSourceName.ToLower())).Key;
        }

        internal static string GetPaymentMethod(IOrder order)
        {
            if (order.Payments == null || order.Payments.Count == 0)
            {
                PluginContext.Log.Error($"Method GetPaymentMethod: order.Payments is empty");
                return string.Empty;
            }
            // Only the first payment is reported, even when the order was split across several
            // payment types.
            return order.Payments.FirstOrDefault().Type.Name.ToString();
        }

        internal static void GetClosedDeletedOrder(out List<Guid> closedOrderIds, out List<Guid> deletedAndStornedOrderIds)
        {
            // Orders are fetched once and split into the two lists, so both come from the same
            // snapshot.
            var orderList = PluginContext.Operations.GetOrders(true, false);
            closedOrderIds = orderList.Where(o => o.Status == OrderStatus.Closed).Select(o => o.Id).ToList();
            deletedAndStornedOrderIds = orderList.Where(o => o.Status == OrderStatus.DeletedOrStorned).Select(o => o.Id).ToList();
        }

        internal static List<Guid> GetClosedOrdersList()
        {
            return PluginContext.Operations
                                .GetOrders(true, false)
                                .Where(o => o.Status == OrderStatus.Closed)
                                .Select(o => o.Id)
                                .ToList();
        }

        internal static List<Item> GetItems(IOrder order)
        {
            var items = new List<Item>();
            // A null order or null item list yields empty sequences, so GetItems then returns an
            // empty list instead of throwing.
            var productItems = order?.Items?.OfType<IOrderProductItem>() ?? Enumerable.Empty<IOrderProductItem>();
            var compoundItems = order?.Items?.OfType<IOrderCompoundItem>() ?? Enumerable.Empty<IOrderCompoundItem>();
            var serviceItems = order?.Items?.OfType<IOrderServiceItem>() ?? Enumerable.Empty<IOrderServiceItem>();

            // Entries are appended by kind, compound items first, then products, then services,
            // not in the order's own item order. A compound item is classified by its primary
            // component's product.
            if (compoundItems.Any())
                ProcessOrderItems(compoundItems, item => item.PrimaryComponent.Product, items);

            if (productItems.Any())
                ProcessOrderItems(productItems, item => item.Product, items);

            if(serviceItems.Any())
                ProcessOrderItems(serviceItems, item => item.Service, items);

            return items;
        }
        internal static Customer GetCustomer(IOrder order)
        {
            var client = PluginContext.Operations.TryGetClientById(order.CustomerIds.FirstOrDefault());
            // The client id output is discarded here. When no client exists, name, email and phone
            // come from the delivery order's fields.
            GetClientInfo(client, order, out Guid clientId, out string phone, out string firstName, out string lastName, out string email);

            return CreateCustomer(email, firstName, lastName, phone);
        }

        internal static List<Dictionary<string, string>> GetCustomFields(IOrder order)
        {
            // Discount is the full sum minus the result sum. For example, 1000 - 850 gives "150",
            // returned as one dictionary in a one-element list.
            string amount = (order.FullSum - order.ResultSum).ToString();
            return new List<Dictionary<string,string>>{ new Dictionary<string, string>{ { DEFAULT_KEY_CUSTOM_FIELDS, amount } } };
        }

        internal static bool HasCustomer(IOrder order)
        {
            if(order.CustomerIds != null && order.CustomerIds.Count != 0)
            {
                PluginContext.Log
                    .Warn($"Function HasCustomer :: The customer is available :order.Number : {order.Number}. order.id : {order.Id}.");
                return true;
            }
            // A delivery order counts as having a customer even with no customer ids, because its
            // own contact fields can stand in.
            if(order is IDeliveryOrder)
            {
                return true;
            }

            return false; 
         }

        internal static bool HasPhone(IClient client, IDeliveryOrder delivery)
        {
            if(client != null)
            {
                // A client phone passes when its value is non-null, even if empty. A delivery
                // phone must be non-empty.
                if (client.Phones.FirstOrDefault()?.Value != null)
                {
                    PluginContext.Log
                        .Info("Function HasPhone: client != null || client.Phones.FirstOrDefault().Value != null");
                    return true;
                }
            }
            if (delivery != null)
            {
                if (!string.IsNullOrEmpty(delivery?.Phone))
                {
                    PluginContext.Log
                        .Info("Function HasPhone: delivery != null || string.IsNullOrEmpty(delivery.Phone)");
                    return true;
                }
            }

            PluginContext.Log
                .Error("Function HasPhone: delivery == null && client == null");

            return false;
        }

        internal static bool IsDeliveryOrder(IOrder order)
        {
            // Only a missing order type, take-out or drive-through count as non-delivery. Every
            // other service type returns true.
            if (order.OrderType == null) return false;
            if (order.OrderType.OrderServiceType == OrderServiceTypes.TakeOut) return false;
            if (order.OrderType.OrderServiceType == OrderServiceTypes.DriveThrough) return false;
            PluginContext.Log
                    .Info($"Function IsDeliveryOrder:: order.Number: {order.Number}. order.id: {order.Id}. order.OrderType.OrderServiceType is: {order.OrderType.OrderServiceType}");
            return true;
        }

        internal static bool CheckOrderValidity(Guid kitchenOrderBaseOrderId)
        {
            // Each step depends on the previous one: the order is needed to resolve the client,
            // and both client and delivery feed HasPhone.
            if (!IsOrderNotNull(kitchenOrderBaseOrderId, out var order)) return false;
            if(!IsClientNotNull(order, out var client, out var delivery)) return false;
            // Because IsDeliveryOrder must be false, only orders with no order type, take-out or
            // drive-through can pass. A client found without any phone still fails here, even
            // though IsClientNotNull accepted it.
            if (HasCustomer(order) && HasPhone(client, delivery) && !IsDeliveryOrder(order))
            {
                PluginContext.Log
                   .Info($"Function CheckOrderValidity:: result true. order.Number: {order?.Number}. order.id: {order?.Id}");
                return true;
            }
            else
            {
                PluginContext.Log
                    .Info($"Function CheckOrderValidity:: result false. order.Number: {order?.Number}. order.id: {order?.Id}");
                return false;
            }     
        }

        internal static bool CheckIsMainTerminal()
        {
            var isMainTerminal = PluginContext.Operations.GetHostTerminalSettings().IsMainTerminal;
            PluginContext.Log
                .Info($"CheckIsMainTerminal:: isMainTerminal is : {isMainTerminal}");
            return isMainTerminal;
        }

        internal static bool IsOrderNotNull(Guid kitchenOrderBaseOrderId,out IOrder order)
        {
            order = null;
            // A lookup that throws is logged and reported as false, so callers never see the
            // exception. The order output is then null.
            try
            {
                order = PluginContext.Operations.TryGetOrderById(kitchenOrderBaseOrderId);
                if (order == null)
                {
                    PluginContext.Log
                        .Info($"Function IsOrderNotNull:: order == null");
                    return false;
                }
                else
                {
                    PluginContext.Log
                        .Info($"Function IsOrderNotNull:: order is not null. order.id: {order?.Id}. order.Number: {order?.Number}");
                }
 
            }
           catch(Exception ex)
            {
                PluginContext.Log
                    .Error($"Function IsOrderNotNull:: order is null. Exception: {ex.Message}. StackTrace: {ex.StackTrace}");
                return false;
            }
            return true;
        }

        internal static bool IsClientNotNull(IOrder order, out IClient client, out IDeliveryOrder deliveryOrder)
        {
            client = null;
            deliveryOrder = null;
            try
            {
                // Reading the customer ids is inside the try, so a null order or null id list is
                // logged and returns false instead of throwing.
                client = PluginContext.Operations.TryGetClientById(order.CustomerIds.FirstOrDefault());
                if (client == null)
                {
                    PluginContext.Log
                        .Info("Function IsClientNotNull:: client == null");
                } 
                if(order is IDeliveryOrder orderForDelivery)
                {
                    deliveryOrder = orderForDelivery;
                }
            }
            catch(Exception ex)
            {
                PluginContext.Log
                    .Error($"Function IsClientNotNull ::client is null. Exception: {ex.Message}. StackTrace : {ex.StackTrace}");
                return false;
            }
            // Passes with a resolved client or with a delivery order that has a phone. A delivery
            // order without a phone and without a client fails.
            if (client != null || (deliveryOrder != null && !string.IsNullOrEmpty(deliveryOrder?.Phone)))
            {
                PluginContext.Log
                    .Info($"Function IsClientNotNull:: client is not null. client.id : {client?.Id}. client.Name : {client?.Name}, deliveryOrder {deliveryOrder?.ClientName}, deliveryOrder {deliveryOrder?.Id}");
                return true;
            }
            else
            {
                PluginContext.Log
                    .Info($"Function IsClientNotNull:: deliveryOrder == null && client == null");
                return false;
            }
        }

        internal static string GetCreatedBy()
        {
            // A null setting is normalised to an empty string, so callers always get a non-null
            // value.
            string createdBy = Settings.Default.CreatedBy;
            if (string.IsNullOrEmpty(createdBy))
            {
                createdBy = "";
            }

            return createdBy;
        }

        internal static void AddOrderPrepared(IKitchenOrder kitchenOrder, List<Guid> preparedOrders)
        {
            PluginContext.Log
                .Info($"Function AddOrderPrepared :: IKitchenOrder.id : {kitchenOrder.Id}. IKitchenOrder.Number : {kitchenOrder.Number}");
            // The id is added without a duplicate check. Because IsKitchenOrderProcessed returns
            // false for ids already in the list, calling this after a true result keeps the same
            // kitchen order from qualifying again.
            preparedOrders.Add(kitchenOrder.Id);
        }

        internal static void GetClientInfo(IClient client, IOrder order, out Guid clientId, out string phone, out string firstName, out string lastName, out string email)
        {
            // With no client, the id is a fresh random Guid on each call, so it does not identify
            // anyone across calls.
            clientId = Guid.NewGuid();
            phone = string.Empty;
            firstName = string.Empty;
            lastName = string.Empty;
            email = string.Empty;
            if (client != null)
            {
                clientId = client.Id;
                phone = client.Phones?.FirstOrDefault()?.Value ?? string.Empty;
                firstName = client?.Name ?? string.Empty;
                lastName = client?.Surname ?? string.Empty;
                email = client?.Emails?.FirstOrDefault()?.Value ?? string.Empty;
            }
            else if (order is IDeliveryOrder deliveryOrder)
            {
                phone = deliveryOrder.Phone ?? string.Empty;
                firstName = deliveryOrder.ClientName ?? string.Empty;
                // For delivery orders the surname slot takes OriginName, not a client surname.
                lastName = deliveryOrder.OriginName ?? string.Empty;
                email = deliveryOrder.Email ?? string.Empty;
            }
        }

        private static void ProcessOrderItems<TItem>(IEnumerable<TItem> items, Func<TItem, IProduct> getProductFunc, List<Item> itemsList)
        {
            // Groups are loaded once per call, but each item scans them and loads child products
            // per group. Cost grows with items times groups.
            var groups = PluginContext.Operations.GetProductGroups();

            foreach (var item in items)
            {
                // Items whose product belongs to no group are silently skipped, so the result can
                // be shorter than the input.
                var productGroup = GetProductGroup(groups, getProductFunc(item));

                if (productGroup != null)
                {
                    itemsList.Add(GetMenuItem(productGroup));
                }
            }
        }

        private static IProductGroup GetProductGroup(IReadOnlyList<IProductGroup> groups, IProduct product)
        {
            // Groups are checked in the order returned, and the first group containing the product
            // wins.
            foreach (var group in groups)
            {
                if (PluginContext.Operations.GetChildProductsByProductGroup(group).Any(pr => pr.Id == product.Id))
                {
                    return group;
                }
            }

            return null;
        }

        private static Item GetMenuItem(IProductGroup productGroup)
        {
            // An unmapped group name leaves Menu_category null. For example, a group named
            // "Salads" matches no list.
            string category = _menuCategories.FirstOrDefault(x => x.Value.Any(r => r.ToLower() == productGroup.Name.ToLower())).Key;

            return new Item
            {
                Menu_category = category
            };
        }

        private static Customer CreateCustomer(string email, string firstName, string lastName, string phone)
        {
            // The phone has no field of its own on Customer, so it is carried as a "phoneNumber"
            // custom field, defaulting to an empty string when null.
            return new Customer
            {
                Email = email,
                First_name = firstName,
                Last_name = lastName,
                Custom_fields = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(DEFAULT_KEY_CUSTOM_PHONE, phone ?? string.Empty) }
            };
        }
    }
}
