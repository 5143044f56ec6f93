/*
 * Builds the TransactionData payload sent to CALVAVEX from a front order, mixing per-order values
 * with store-wide settings and helper-built parts such as items, payment method and customer. The
 * service mode starts as dine-in and is switched by the order's service type. The coupon flag is
 * set from the applied discounts.
 */
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.JalnoFen.Helpers;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.Models;
using Brarovo.Front.Api.JalnoFen.Properties;

namespace Brarovo.Front.Api.JalnoFen.CALVAVEX.DTO
{
    public static class OrderExtensions
    {
        private const string _serviceModeDefault = "dine-in";
        public static TransactionData ToTransactionData(this IOrder order)
        {
            PluginContext.Log.Info("ToTransactionData start");
            
            // The literal "dine-in" is used only when the enum lookup yields null. Orders without
            // an order type, or with any other service type, keep this value.
            var service_mode = Extentions.GetEnumMemberValue(Enums.ServiceMode.dine_in) ?? _serviceModeDefault;

            // "Y" when at least one discount is applied; "N" when the list is null or empty.
            var coupon_used = "N";
            if (order.AppliedDiscounts != null && order.AppliedDiscounts.Any())
            {
                coupon_used = "Y"; 
            }

            if(order.OrderType != null)
            {
                if (order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier)
                {
                    // These two branches use the enum member names via ToString, so courier
                    // delivery gives "delivery" and pickup gives "carryout".
                    service_mode = Enums.ServiceMode.delivery.ToString();
                }

                if (order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickUp)
                {
                    service_mode = Enums.ServiceMode.carryout.ToString();
                }
            }

            PluginContext.Log.Info("ToTransactionData end");
            // Transaction_amount and Order_total both take ResultSum, so the two JSON fields
            // always carry the same value.
            return new TransactionData
            {
                Project_id = Settings.Default.ProjectIdentifier,
                Transaction_id = order.Number.ToString(),
                Survey_taker_unique_identifier = order.CustomerIds.FirstOrDefault().ToString(),
                Store_id = Settings.Default.StoreID.ToString(),
                Country_code = Settings.Default.CountryCode,
                Service_mode = service_mode,
                Order_source = OrderHelper.GetOrderSource(order),
                Created_at = TimeHelper.GetTime(order),
                Created_by = OrderHelper.GetCreatedBy(),
                Transaction_amount = order.ResultSum,
                Coupon_used = coupon_used,
                Order_total = order.ResultSum,
                Payment_method = OrderHelper.GetPaymentMethod(order),
                Order_language = Settings.Default.OrderLanguage,
                Order_id = order.Id.ToString(),
                Custom_fields = OrderHelper.GetCustomFields(order),
                Items = OrderHelper.GetItems(order),
                Customer = OrderHelper.GetCustomer(order)
            };
        }
    }
}
