/*
 * Maps a row of the Orders table, keyed by OrderId and also looked up by Number. ClientPhone
 * starts as an empty string, so a new entity has a value for this non-null column even when no
 * phone is set.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Brarovo.Front.Api.WelneTor.Models;

namespace Brarovo.Front.Api.WelneTor.Storage
{
    [Table(Name = "Orders")]
    public sealed class OrderEntity
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid OrderId { get; set; }
        
        [Column(CanBeNull = false)]
        public int Number { get; set; }
        
        [Column(CanBeNull = false)]
        public Guid ClientId { get; set; }
        
        [Column(CanBeNull = false)]
        public DateTime CreateDate { get; set; }
        
        [Column(CanBeNull = false)]
        public ObdetraOrderStatus ExternalDeliveryStatus { get; set; }
        
        [Column(CanBeNull = true)]
        public DateTime? UpdateDate { get; set; }
        
        [Column(CanBeNull = false)]
        public string ClientPhone { get; set; } = string.Empty;
        
    }
}
