/*
 * Maps the Client table for LINQ to SQL: each property is a column, Id is the primary key, and
 * CanBeNull marks the columns that accept nulls. IsFirstSend, IsSecondSend, NeedSendSecondMessage
 * and ClosedAtt together record how far the row has got in its two messages.
 */
using System;
using System.Data.Linq.Mapping;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.Enums;

namespace Brarovo.Front.Api.JalnoFen.Storage
{
    /// <summary>
    /// One row per order whose customer is texted: the ready message, and the survey invitation
    /// sent later.
    /// </summary>
    [Table(Name = "Client")]
    public sealed class ClientEntity
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public Guid ClientId { get; set; }

        [Column(CanBeNull = false)]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// When null, TimeHelper.IsTimeToSendMessage stays false. Otherwise the follow-up falls due
        /// SecondSMSDelayInMinutes after this local time (60 by default), e.g. closed at 12:00
        /// means due from 13:00.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? ClosedAtt { get; set; }

        [Column(CanBeNull = true)]
        public string Message { get; set; }

        [Column(CanBeNull = true)]
        public string Phone { get; set; }

        [Column(CanBeNull = false)]
        public Guid OrderId { get; set; }

        [Column(CanBeNull = false)]
        public bool IsFirstSend { get; set; }

        [Column(CanBeNull = false)]
        public bool IsSecondSend { get; set; }

        [Column(CanBeNull = false)]
        public bool NeedSendSecondMessage { get; set; }

        [Column(CanBeNull = true)]
        public string Response { get; set; }

        [Column(CanBeNull = false)]
        public ResponseStatus ResponseStatus { get; set; }

        [Column(CanBeNull = true)]
        public string FirstName { get; set; }

        [Column(CanBeNull = true)]
        public string LastName { get; set; }

        [Column(CanBeNull = true)]
        public string Email { get; set; }

        [Column(CanBeNull = true)]
        public string OrderTypeName { get; set; }
    }
}
