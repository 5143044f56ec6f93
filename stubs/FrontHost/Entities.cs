// Part of the stand-in terminal (stubs/FrontHost): the records it keeps in memory. The plug-ins get
// copies taken at the moment of each change, as the terminal hands out snapshots.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;

namespace FrontHost
{
    internal sealed class Value : IPhone, IEmail, IMarketingSource, IPaymentType, IAddress, IRestaurant, ICredentials, IDiscount
    {
        public Value(string value) { this.Text = value; }
        public string Text { get; }
        string IPhone.Value => Text;
        string IEmail.Value => Text;
        string IMarketingSource.Name => Text;
        string IPaymentType.Name => Text;
        string IAddress.City => Text;
        IAddress IRestaurant.LegalAddressDetailed => this;
    }

    internal sealed class User : IUser
    {
        public string Name { get; set; }
    }

    internal sealed class Client : IClient
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Surname { get; set; } = string.Empty;
        public IReadOnlyList<IPhone> Phones { get; set; } = new List<IPhone>();
        public IReadOnlyList<IEmail> Emails { get; set; } = new List<IEmail>();
        public IMarketingSource MarketingSource { get; set; }
    }

    internal sealed class Product : IProduct, IProductGroup, IOrderType
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public OrderServiceTypes OrderServiceType { get; set; }
    }

    internal sealed class OrderItem : IOrderProductItem
    {
        public IProduct Product { get; set; }
    }

    internal sealed class Payment : IPayment
    {
        public IPaymentType Type { get; set; }
    }

    internal sealed class KitchenOrder : IKitchenOrder, IKitchenOrderItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; set; }
        public Guid BaseOrderId { get; set; }
        public IReadOnlyList<IKitchenOrderItem> Items => new IKitchenOrderItem[] { this };
        public bool Deleted => false;
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        public KitchenOrder Snapshot() => (KitchenOrder)MemberwiseClone();
    }

    internal class Order : IOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public IReadOnlyList<Guid> CustomerIds { get; set; } = new List<Guid>();
        public IOrderType OrderType { get; set; }
        public IReadOnlyList<IOrderItem> Items { get; set; } = new List<IOrderItem>();
        public IReadOnlyList<IPayment> Payments { get; set; } = new List<IPayment>();
        public IReadOnlyList<IDiscount> AppliedDiscounts { get; set; } = new List<IDiscount>();
        public decimal FullSum { get; set; }
        public decimal ResultSum { get; set; }
        public DateTime OpenTime { get; set; } = DateTime.Now;
        public DateTime? CloseTime { get; set; }
        public Dictionary<string, string> ExternalData { get; } = new Dictionary<string, string>();
        public Order Snapshot() => (Order)MemberwiseClone();
    }

    internal sealed class DeliveryOrder : Order, IDeliveryOrder
    {
        public int Revision { get; set; }
        public Guid? StornedOrderId { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; } = DeliveryStatus.New;
        public IUser Courier { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string Comment { get; set; } = string.Empty;
        public bool HasProblem { get; set; }
        public string ProblemComment { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ClientName { get; set; }
        public string OriginName { get; set; }
    }
}
