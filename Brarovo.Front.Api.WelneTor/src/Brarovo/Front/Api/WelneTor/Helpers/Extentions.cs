/*
 * Extension helpers that the plugin uses in two areas. One logs in the plugin user by PIN and
 * returns the credentials that the order-editing code needs for SubmitChanges. The others copy
 * every field of one storage entity onto another instance of the same type.
 */
using System;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.WelneTor;
using Brarovo.Front.Api.WelneTor.Storage;

namespace Brarovo.Front.Api.WelneTor.Helpers
{
    /// <summary>
    /// Класс расширений.
    /// </summary>
    internal static class Extentions
    {
        #region IOperationService

        /// <summary>
        /// Пытается аутентифицировать пользователя паролем.
        /// </summary>
        /// <param name="operationService">Текущий IOperationService</param>
        internal static ICredentials GetCredentials(this IOperationService operationService)
        {
            // A null service is rejected at once, before any login is tried.
            if (operationService == null) throw new ArgumentNullException(nameof(operationService));

            try
            {
                // Every call performs a fresh PIN login; the credentials are not cached here.
                return operationService.AuthenticateByPin("<PLUGIN_USER_PIN>");
            }
            catch (AuthenticationException)
            {
                PluginContext.Log.Warn("Can't authenticate plugin user.");
                // The bare throw keeps the original stack trace after the warning is logged, so
                // callers still see the AuthenticationException.
                throw;
            }
        }

        #endregion
        #region Models

        /// <summary>
        /// Копирует поля из source в dest.
        /// </summary>
        /// <param name="source">Исходный объект.</param>
        /// <param name="dest">Объект назначения.</param>
        internal static void CopyTo(this OrderEntity source, OrderEntity dest)
        {
            // Each listed field of source overwrites the same field on dest, which must already
            // exist; dest is changed in place, and nothing is returned.
            dest.OrderId = source.OrderId;
            dest.Number = source.Number;
            dest.ClientId = source.ClientId;
            dest.ClientPhone = source.ClientPhone;
            dest.CreateDate = source.CreateDate;
            dest.ExternalDeliveryStatus = source.ExternalDeliveryStatus;
            dest.UpdateDate = source.UpdateDate;
        }

        /// <summary>
        /// Копирует поля из source в dest.
        /// </summary>
        /// <param name="source">Исходный объект.</param>
        /// <param name="dest">Объект назначения.</param>
        internal static void CopyTo(this ExternalOrderEntity source, ExternalOrderEntity dest)
        {
            // Id is copied too, so dest also takes over source's identity, not just its data.
            dest.Id = source.Id;
            dest.OrderId = source.OrderId;
            dest.FleetId = source.FleetId;
            dest.CabinId = source.CabinId;
            dest.RobotId = source.RobotId;
            dest.PickupLon = source.PickupLon;
            dest.PickupLat = source.PickupLat;
            dest.DeliveryLon = source.DeliveryLon;
            dest.DeliveryLat = source.DeliveryLat;
            dest.CreateDate = source.CreateDate;
            dest.ResponseStatus = source.ResponseStatus;
            dest.ResponseMessage = source.ResponseMessage;
            dest.PickupPin = source.PickupPin;
            dest.DeliveryPin = source.DeliveryPin;
            dest.TrackingUrl = source.TrackingUrl;
        }
        #endregion
    }
}
