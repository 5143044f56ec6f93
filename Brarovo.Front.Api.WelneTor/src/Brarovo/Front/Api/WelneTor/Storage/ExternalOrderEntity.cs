/*
 * Maps a row of the ExternalOrders table, which holds the delivery record for one order: fleet,
 * cabin and robot ids, pickup and delivery coordinates, estimates, current position, response and
 * status fields, pins and tracking link. Value-type columns that may be null use nullable
 * properties to match CanBeNull.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Brarovo.Front.Api.WelneTor.Storage
{
    [Table(Name = "ExternalOrders")]
    public sealed class ExternalOrderEntity
    {
        /// <summary>
        /// Primary key of the delivery record; rows are found by OrderId instead, which is not
        /// declared unique here.
        /// </summary>
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid Id { get; set; }

        /// <summary>
        /// Holds the OrderId of the matching Orders row; no association is mapped, so the link is
        /// by value only.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid OrderId { get; set; }

        [Column(CanBeNull = true)]
        public string FleetId { get; set; }

        [Column(CanBeNull = true)]
        public string CabinId { get; set; }
        
        [Column(CanBeNull = true)]
        public string RobotId { get; set; }
        
        [Column(CanBeNull = false)]
        public double PickupLon { get; set; }

        [Column(CanBeNull = false)]
        public double PickupLat { get; set; }
        
        [Column(CanBeNull = false)]
        public double DeliveryLon { get; set; }

        [Column(CanBeNull = false)]
        public double DeliveryLat { get; set; }
        
        [Column(CanBeNull = true)]
        public int? EstimatedPickup { get; set; }

        [Column(CanBeNull = true)]
        public int? EstimatedDelivery { get; set; }
        
        [Column(CanBeNull = true)]
        public Double? CurrentLon { get; set; }

        [Column(CanBeNull = true)]
        public Double? CurrentLat { get; set; }
        
        [Column(CanBeNull = false)]
        public string ResponseStatus { get; set; }
        
        [Column(CanBeNull = false)]
        public string ResponseMessage { get; set; }
        
        [Column(CanBeNull = true)]
        public string OrderStatus { get; set; }
        
        /// <summary>
        /// A null code or a code of 1 keeps the row out of TryGetOrdersToCheckStatus; any other
        /// value puts it in.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? OrderStatusCode { get; set; }
        
        [Column(CanBeNull = true)]
        public string PickupPin { get; set; }
        
        [Column(CanBeNull = true)]
        public string DeliveryPin { get; set; }
        
        [Column(CanBeNull = true)]
        public string TrackingUrl { get; set; }
        
        [Column(CanBeNull = false)]
        public DateTime CreateDate { get; set; }
    }
}
