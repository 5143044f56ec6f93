// Stand-in for the terminal's Front API data types (see Api.cs): only the members that the plug-ins read.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.Data.Common
{
    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }

    public sealed class ChangeSet<T>
    {
        public ChangeSet(int revisionTo)
        {
            RevisionTo = revisionTo;
        }

        public int RevisionTo { get; }
    }
}

namespace Brarovo.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }
}

namespace Brarovo.Front.Api.Data.Brd
{
    public interface IUser
    {
        string Name { get; }
    }

    public interface IPhone
    {
        string Value { get; }
    }

    public interface IEmail
    {
        string Value { get; }
    }

    public interface IMarketingSource
    {
        string Name { get; }
    }

    public interface IClient
    {
        Guid Id { get; }
        string Name { get; }
        string Surname { get; }
        IReadOnlyList<IPhone> Phones { get; }
        IReadOnlyList<IEmail> Emails { get; }
        IMarketingSource MarketingSource { get; }
    }
}

namespace Brarovo.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryByClient,
        DeliveryPickUp,
        TakeOut,
        DriveThrough
    }

    public interface IOrderType
    {
        string Name { get; }
        OrderServiceTypes OrderServiceType { get; }
    }

    public interface IAddress
    {
        string City { get; }
    }

    public interface IRestaurant
    {
        IAddress LegalAddressDetailed { get; }
    }
}

namespace Brarovo.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
    }

    public interface IProductGroup
    {
        string Name { get; }
    }
}

namespace Brarovo.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        string Name { get; }
    }

    public interface IPayment
    {
        IPaymentType Type { get; }
    }
}

namespace Brarovo.Front.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        Idle,
        Processing,
        ReadyToServe,
        Served
    }

    public interface IKitchenOrderItem
    {
        bool Deleted { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
    }

    public interface IKitchenOrder
    {
        Guid Id { get; }
        int Number { get; }
        Guid BaseOrderId { get; }
        IReadOnlyList<IKitchenOrderItem> Items { get; }
    }
}

namespace Brarovo.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        DeletedOrStorned
    }

    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }

    public interface IOrderItem
    {
    }

    public interface IOrderProductItem : IOrderItem
    {
        IProduct Product { get; }
    }

    public interface IOrderServiceItem : IOrderItem
    {
        IProduct Service { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
    }

    public interface IOrderCompoundItem : IOrderItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
    }

    public interface IDiscount
    {
    }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<IOrderItem> Items { get; }
        IReadOnlyList<IPayment> Payments { get; }
        IReadOnlyList<IDiscount> AppliedDiscounts { get; }
        decimal FullSum { get; }
        decimal ResultSum { get; }
        DateTime OpenTime { get; }
        DateTime? CloseTime { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
        int Revision { get; }
        Guid? StornedOrderId { get; }
        DeliveryStatus DeliveryStatus { get; }
        IUser Courier { get; }
        double? Longitude { get; }
        double? Latitude { get; }
        string Comment { get; }
        string Phone { get; }
        string Email { get; }
        string ClientName { get; }
        string OriginName { get; }
    }
}
