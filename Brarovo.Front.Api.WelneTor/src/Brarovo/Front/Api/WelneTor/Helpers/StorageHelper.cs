/*
 * Wraps Storage for this plugin's order-tracking records. It keeps two kinds of rows. An
 * OrderEntity per delivery order starts with status Unknown and is later updated from status
 * responses. An ExternalOrderEntity holds a snapshot of one status response, plus pickup and
 * delivery coordinates. Lookups and the list of orders awaiting a status check pass straight
 * through to Storage.
 */
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.WelneTor.Models;
using Brarovo.Front.Api.WelneTor.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Front.Api.WelneTor.Helpers
{
	internal class StorageHelper
	{
		private Storage.Storage Storage { get; }

        internal StorageHelper(Storage.Storage storage)
        {
            Storage = storage;
        }

        internal OrderEntity TryGetOrderByNum(int orderNum)
        {
            return Storage.TryGetOrderByNum(orderNum);
	    }

        internal OrderEntity TryGetOrderById(Guid id)
        {
            return Storage.TryGetOrderById(id);
        }

	    internal void CreateOrderEntity(IDeliveryOrder deliveryOrder, IClient client, BookingResponse booking)
	    {
		    CreateOrderEntity(deliveryOrder, client);
	    }

        internal void UpdateExternalDeliveryStatus(Guid orderId, OrderStatusResponse status)
        {
            // The order must already exist, created by CreateOrderEntity, because the lookup
            // result is used without a check.
            var order = Storage.TryGetOrderById(orderId);
            // The cast does not validate the code, so a code with no named member, for example 1,
            // is stored as that bare number.
            order.ExternalDeliveryStatus = (ObdetraOrderStatus)status.StatusCode;
            order.UpdateDate = DateTime.Now;
            Storage.InsertOrUpdate(order);
        }

        private void CreateOrderEntity(IDeliveryOrder deliveryOrder, IClient client)
        {
            // Only the client's first phone is kept, or null when the client has none. The status
            // starts as Unknown (-1) until UpdateExternalDeliveryStatus records a response.
            OrderEntity order = new OrderEntity()
            {
                OrderId = deliveryOrder.Id,
                Number = deliveryOrder.Number,
                ClientId = client.Id,
                ClientPhone = client.Phones.FirstOrDefault()?.Value,
                CreateDate = DateTime.Now,
                ExternalDeliveryStatus = ObdetraOrderStatus.Unknown,
                UpdateDate = DateTime.Now
            };
            Storage.Insert(order);
        }

        internal IEnumerable<ExternalOrderEntity> TryGetOrdersToCheckStatus()
        {
            return Storage.TryGetOrdersToCheckStatus();
        }

        internal void CreateExternalOrderEntity(IDeliveryOrder deliveryOrder, OrderStatusResponse statusResponce)
        {
            // Delivery coordinates come from the order's delivery point, while the pickup
            // coordinates are fixed values read from settings.
            var deliveryPoint = DeliveryOrderHelper.GetDeliveryPoints(deliveryOrder);

            // Each call builds a record with a fresh Id, so repeated calls for one order add
            // further snapshots instead of replacing the earlier one.
            var externalOrder = new ExternalOrderEntity()

            {
                Id = Guid.NewGuid(),
                OrderId = deliveryOrder.Id,
                FleetId = statusResponce.FleetId,
                CabinId = statusResponce.CabinId,
                RobotId = statusResponce.RobotId,
                PickupLon = Settings.Default.PickupLon,
                PickupLat = Settings.Default.PickupLat,
                DeliveryLon = deliveryPoint.Lon,
                DeliveryLat = deliveryPoint.Lat,
                EstimatedPickup = statusResponce.EstimatedPickup,
                EstimatedDelivery = statusResponce.EstimatedDelivery,
                CurrentLon = statusResponce.CurrentLon,
                CurrentLat = statusResponce.CurrentLat,
                ResponseStatus = statusResponce.Status,
                ResponseMessage = statusResponce.Message,
                OrderStatus = statusResponce.OrderStatus,
                OrderStatusCode = statusResponce.StatusCode,
                PickupPin = statusResponce.PickupPin,
                DeliveryPin = statusResponce.DeliveryPin,
                TrackingUrl = statusResponce.TrackingUrl,
                CreateDate = DateTime.Now
            };

            Storage.Insert(externalOrder);
        }
    }
}
