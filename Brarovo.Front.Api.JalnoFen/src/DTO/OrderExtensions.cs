/*
 * Builds the TransactionData payload for one order from the order's own values and from fixed
 * values in Settings.Default. The coupon flag and service mode are worked out first, and
 * OrderHelper and TimeHelper fill the remaining fields. The end message is logged before the
 * object initializer runs, so no log entry follows the helper calls.
 */
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.Enums;
using Brarovo.Front.Api.JalnoFen.Properties;
using Brarovo.Front.Api.JalnoFen.Helpers;
using System.Linq;

namespace Brarovo.Front.Api.JalnoFen.DTO
{
    public static class OrderExtensions
    {
        public static TransactionData ToTransactionData(this IOrder order)
        {
            PluginContext.Log.Info("ToTransactionData start");

            // The default is taken through Extentions.GetEnumMemberValue, while the two overrides
            // below use ToString, which yields the plain member names delivery and carryout.
            string serviceMode = Extentions.GetEnumMemberValue(ServiceMode.dine_in);
            // Only a discount that was applied counts as a coupon.
            string isCouponUsed = "N"; // coupon_used no coupon Uses is "N"

            // A null list and an empty list both leave the flag at N.
            if (order.AppliedDiscounts != null && order.AppliedDiscounts.Any())
            {
                isCouponUsed = "Y";
            }

            // A courier delivery maps to delivery and a pickup by the client to carryout; every
            // other service type, and a missing order type, stays dine-in.
            if (order.OrderType != null && order.OrderType.OrderServiceType == Data.Organization.OrderServiceTypes.DeliveryByCourier)
            {
                serviceMode = ServiceMode.delivery.ToString();
            }
            // Both checks test the same property, so at most one of them replaces the default.
            if (order.OrderType != null && order.OrderType.OrderServiceType == Data.Organization.OrderServiceTypes.DeliveryByClient)
            {
                serviceMode = ServiceMode.carryout.ToString();
            }

            PluginContext.Log.Info("ToTransactionData end");

            // Transaction_amount and Order_total both carry ResultSum, the survey taker is the
            // first customer id as text, and the store id is converted to text.
            return new TransactionData
            {
                Project_id = Settings.Default.ProjectIdentifier,
                Transaction_id = order.Number.ToString(),
                Survey_taker_unique_identifier = order.CustomerIds.FirstOrDefault().ToString(),
                Store_id = Settings.Default.StoreID.ToString(),
                Country_code = Settings.Default.CountryCode,
                Service_mode = serviceMode,
                Order_source = OrderHelper.GetOrderSource(order),
                Created_at = TimeHelper.GetTime(order),
                Created_by = OrderHelper.GetCreatedBy(),
                Transaction_amount = order.ResultSum,
                Coupon_used = isCouponUsed,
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
