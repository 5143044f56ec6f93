using System;
using System.Globalization;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.JalnoFen.Properties;
using Brarovo.Front.Api.JalnoFen.Storage;

namespace Brarovo.Front.Api.JalnoFen.Helpers
{
    internal static class TimeHelper
    {
        private const string CREATED_AT_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The transaction's created_at: the time the order was opened.
        /// </summary>
        internal static string GetTime(IOrder order)
        {
            return order.OpenTime.ToString(CREATED_AT_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The follow-up is due SecondSMSDelayInMinutes after its order closed.
        /// </summary>
        internal static bool IsTimeToSendMessage(ClientEntity client)
        {
            return client.ClosedAtt.HasValue && client.ClosedAtt.Value.AddMinutes(Settings.Default.SecondSMSDelayInMinutes) <= DateTime.Now;
        }
    }
}
