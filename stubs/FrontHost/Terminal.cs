// Stand-in for the point-of-sale terminal that loads the plug-ins (the host program is not rebuilt):
// it keeps clients, couriers and orders in memory, applies edit sessions, and raises its
// notifications on its own thread after each submitted change. Messages, popups and the log go to
// the console (and to Lines, which tests read).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Threading;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.UI;

namespace FrontHost
{
    public sealed class Terminal : IOperationService, INotificationService, IPluginIntegrationService, ILog, IHostTerminalSettings, IViewManager
    {
        /// <summary>The terminal's user that plug-ins sign in as.</summary>
        public const string PluginUserPin = "<PLUGIN_USER_PIN>";

        private readonly object _sync = new object();
        private readonly string _dataFolder;
        private readonly EventLoopScheduler _hostThread = new EventLoopScheduler(start => new Thread(start) { Name = "FrontHost", IsBackground = true });
        private readonly Subject<(CultureInfo culture, CultureInfo uiCulture)> _cultureChanged = new Subject<(CultureInfo, CultureInfo)>();
        private readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> _deliveryOrderChanged = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();
        private readonly Subject<EntityChangedEventArgs<IKitchenOrder>> _kitchenOrderChanged = new Subject<EntityChangedEventArgs<IKitchenOrder>>();
        private readonly Dictionary<string, ICredentials> _users = new Dictionary<string, ICredentials> { { PluginUserPin, new Value("plugin") } };
        private readonly List<Client> _clients = new List<Client>();
        private readonly List<User> _couriers = new List<User>();
        private readonly List<Order> _orders = new List<Order>();
        private readonly List<KitchenOrder> _kitchenOrders = new List<KitchenOrder>();
        private readonly Dictionary<Product, List<Product>> _productGroups = new Dictionary<Product, List<Product>>();
        private readonly ConcurrentDictionary<string, string> _customData = new ConcurrentDictionary<string, string>();
        private readonly List<(string caption, Action<(IViewManager, IReceiptPrinter)> callback)> _buttons = new List<(string, Action<(IViewManager, IReceiptPrinter)>)>();
        private int _revision;

        public Terminal(string dataFolder, bool isMainTerminal = true)
        {
            _dataFolder = dataFolder;
            IsMainTerminal = isMainTerminal;
            PluginContext.Initialize(this, this, this, this);
        }

        /// <summary>Every line the terminal has shown: messages, popups, dialogs and the log.</summary>
        public List<string> Lines { get; } = new List<string>();

        /// <summary>Where the input dialog takes the staff's answer from.</summary>
        public Func<string> ReadAnswer { get; set; } = () => null;

        public CultureInfo Culture { get; private set; } = CultureInfo.InvariantCulture;
        public CultureInfo UICulture { get; private set; } = CultureInfo.InvariantCulture;
        public bool IsMainTerminal { get; }

        #region Staff
        public Guid AddClient(string name, string phone, string marketingSource = null)
        {
            var client = new Client { Name = name, Phones = new List<IPhone> { new Value(phone) }, MarketingSource = marketingSource == null ? null : new Value(marketingSource) };
            lock (_sync) _clients.Add(client);
            return client.Id;
        }

        public Guid AddDeliveryOrder(int number, string courier, double? longitude, double? latitude, string phone)
        {
            var client = (Client)TryGetClientById(_clients.LastOrDefault(c => c.Phones.Any(p => p.Value == phone))?.Id ?? AddClient(phone, phone));
            var order = new DeliveryOrder { Number = number, CustomerIds = new List<Guid> { client.Id }, Phone = phone, ClientName = client.Name, Longitude = longitude, Latitude = latitude };
            Change(order, o => o.Courier = FindCourier(courier));
            return order.Id;
        }

        /// <summary>An order with its kitchen order; products are "GROUP:PRODUCT", a discount lowers the result sum.</summary>
        public Guid AddOrder(int number, OrderServiceTypes serviceType, string phone, IEnumerable<string> products, string payment, decimal sum, decimal discount = 0)
        {
            var customerIds = phone == "-" ? new List<Guid>() : new List<Guid> { _clients.LastOrDefault(c => c.Phones.Any(p => p.Value == phone))?.Id ?? AddClient(phone, phone) };
            var order = new Order
            {
                Number = number, CustomerIds = customerIds, OrderType = new Product { Name = serviceType.ToString(), OrderServiceType = serviceType },
                Items = products.Select(p => (IOrderItem)new OrderItem { Product = FindProduct(p.Split(':')[0], p.Split(':')[1]) }).ToList(),
                Payments = payment == "-" ? new List<IPayment>() : new List<IPayment> { new Payment { Type = new Value(payment) } },
                AppliedDiscounts = discount == 0 ? new List<IDiscount>() : new List<IDiscount> { new Value("discount") },
                FullSum = sum, ResultSum = sum - discount
            };
            lock (_sync) _kitchenOrders.Add(new KitchenOrder { Number = number, BaseOrderId = order.Id });
            Change(order, o => o.Status = OrderStatus.New);
            return order.Id;
        }

        public void MarkKitchenOrderReady(int number)
        {
            KitchenOrder snapshot;
            lock (_sync)
            {
                var kitchenOrder = _kitchenOrders.Last(k => k.Number == number);
                kitchenOrder.ProcessingStatus = KitchenOrderItemProcessingStatus.ReadyToServe;
                snapshot = kitchenOrder.Snapshot();
            }
            Raise(_kitchenOrderChanged, (IKitchenOrder)snapshot);
        }

        public void CloseOrder(int number) => Change(FindOrder(number), o => { o.Status = OrderStatus.Closed; o.CloseTime = DateTime.Now; });

        public IOrder Order(int number) => FindOrder(number).Snapshot();

        private Order FindOrder(int number)
        {
            lock (_sync) return _orders.Last(o => o.Number == number && !(o is DeliveryOrder));
        }

        private Product FindProduct(string groupName, string name)
        {
            lock (_sync)
            {
                var group = _productGroups.Keys.FirstOrDefault(g => g.Name == groupName);
                if (group == null) _productGroups[group = new Product { Name = groupName }] = new List<Product>();
                var product = _productGroups[group].FirstOrDefault(p => p.Name == name);
                if (product == null) _productGroups[group].Add(product = new Product { Name = name });
                return product;
            }
        }

        public void ChangeCourier(int number, string courier) => Change(FindDelivery(number), o => o.Courier = FindCourier(courier));

        public void SendOnWay(int number) => Change(FindDelivery(number), o => o.DeliveryStatus = DeliveryStatus.OnWay);

        /// <summary>A storno: the order is cancelled and a cancelled storno order refers to it.</summary>
        public void CancelOrder(int number)
        {
            var order = FindDelivery(number);
            Change(order, o => { o.DeliveryStatus = DeliveryStatus.Cancelled; o.Status = OrderStatus.DeletedOrStorned; });
            Change(new DeliveryOrder { Number = number, StornedOrderId = order.Id, CustomerIds = order.CustomerIds, Courier = order.Courier, Phone = order.Phone },
                o => { o.DeliveryStatus = DeliveryStatus.Cancelled; o.Status = OrderStatus.DeletedOrStorned; });
        }

        public void ChangeCulture(string name)
        {
            Culture = UICulture = CultureInfo.GetCultureInfo(name);
            _hostThread.Schedule(() => _cultureChanged.OnNext((Culture, UICulture)));
        }

        public void PressPluginButton(int index = 0)
        {
            var button = _buttons[index];
            Show("BUTTON", button.caption);
            button.callback((this, null));
        }

        public IDeliveryOrder Delivery(int number) => (IDeliveryOrder)FindDelivery(number).Snapshot();

        public string ExternalData(int number, string key)
        {
            lock (_sync) return FindDelivery(number).ExternalData.TryGetValue(key, out var value) ? value : null;
        }

        internal DeliveryOrder FindDelivery(int number)
        {
            lock (_sync) return _orders.OfType<DeliveryOrder>().Last(o => o.Number == number && o.StornedOrderId == null);
        }

        private IUser FindCourier(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "-") return null;
            lock (_sync)
            {
                var courier = _couriers.FirstOrDefault(c => c.Name == name);
                if (courier == null) _couriers.Add(courier = new User { Name = name });
                return courier;
            }
        }

        /// <summary>Waits until the host thread has raised every notification queued so far.</summary>
        public void WaitIdle()
        {
            using (var done = new ManualResetEventSlim())
            {
                _hostThread.Schedule(() => done.Set());
                done.Wait();
            }
        }
        #endregion

        #region Changes and notifications
        private void Change<T>(T order, Action<T> change) where T : Order => Apply(new[] { (Action)(() => change(order)) }, new Order[] { order });

        private void Apply(IEnumerable<Action> changes, IEnumerable<Order> orders)
        {
            var snapshots = new List<Order>();
            lock (_sync)
            {
                foreach (var change in changes) change();
                foreach (var order in orders.Distinct())
                {
                    if (!_orders.Contains(order)) _orders.Add(order);
                    if (order is DeliveryOrder delivery) delivery.Revision = ++_revision;
                    snapshots.Add(order.Snapshot());
                }
            }
            foreach (var snapshot in snapshots)
            {
                if (snapshot is DeliveryOrder delivery) Raise(_deliveryOrderChanged, (IDeliveryOrder)delivery);
                else Raise(_orderChanged, (IOrder)snapshot);
            }
        }

        private void Raise<T>(Subject<EntityChangedEventArgs<T>> subject, T entity)
        {
            _hostThread.Schedule(() =>
            {
                try
                {
                    subject.OnNext(new EntityChangedEventArgs<T>(entity));
                }
                catch (Exception e)
                {
                    Show("ERROR", "Unhandled plug-in exception: " + e);
                }
            });
        }

        public IObservable<(CultureInfo culture, CultureInfo uiCulture)> CurrentCultureChanged => _cultureChanged;
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => _deliveryOrderChanged;
        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orderChanged;
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged => _kitchenOrderChanged;

        private sealed class EditSession : IEditSession
        {
            internal readonly List<Action> Changes = new List<Action>();
            internal readonly List<Order> Orders = new List<Order>();
            private readonly Terminal _terminal;

            internal EditSession(Terminal terminal) { _terminal = terminal; }

            private void Edit<T>(IOrder order, Action<T> change) where T : Order
            {
                var live = (T)_terminal.Live(order.Id);
                Orders.Add(live);
                Changes.Add(() => change(live));
            }

            public void ChangeDeliveryCourier(bool isCourierChangedManually, IDeliveryOrder order, IUser courier) => Edit<DeliveryOrder>(order, o => o.Courier = courier);
            public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrder order) => Edit<DeliveryOrder>(order, o => o.HasProblem = hasProblem);
            public void ChangeDeliveryProblemComment(string comment, IDeliveryOrder order) => Edit<DeliveryOrder>(order, o => o.ProblemComment = comment);
            public void ChangeDeliveryComment(string comment, IDeliveryOrder order) => Edit<DeliveryOrder>(order, o => o.Comment = comment);
            public void SetDeliveryDelivered(IDeliveryOrder order) => Edit<DeliveryOrder>(order, o => o.DeliveryStatus = DeliveryStatus.Delivered);
            public void AddOrderExternalData(string key, string value, bool isPublic, IOrder order) => Edit<Order>(order, o => o.ExternalData[key] = value);
            public void DeleteOrderExternalData(string key, IOrder order) => Edit<Order>(order, o => o.ExternalData.Remove(key));
        }

        private Order Live(Guid id)
        {
            lock (_sync) return _orders.FirstOrDefault(o => o.Id == id) ?? throw new InvalidOperationException($"Order {id} not found");
        }
        #endregion

        #region IOperationService
        public void AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback) => _buttons.Add((caption, callback));
        public void AddNotificationMessage(string message, string source, TimeSpan? duration = null) => Show("NOTIFICATION", $"[{source}] {message}");
        public void AddWarningMessage(string message, string source, TimeSpan? duration = null) => Show("WARNING", $"[{source}] {message}");
        public void AddErrorMessage(string message, string source, TimeSpan? duration = null) => Show("ERROR", $"[{source}] {message}");
        public IHostTerminalSettings GetHostTerminalSettings() => this;
        public IRestaurant GetHostRestaurant() => new Value("Dubai");

        public ICredentials AuthenticateByPin(string pin)
        {
            lock (_sync) return _users.TryGetValue(pin, out var user) ? user : throw new AuthenticationException("Unknown PIN");
        }

        public void ExecuteContinuousOperation(Action<IOperationService> operation) => operation(this);
        public T ExecuteContinuousOperation<T>(Func<IOperationService, T> operation) => operation(this);
        public IEditSession CreateEditSession() => new EditSession(this);

        public void SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            if (credentials == null) throw new AuthenticationException("No credentials");
            var session = (EditSession)editSession;
            Apply(session.Changes, session.Orders);
        }

        public string TryGetCustomData(string key) => _customData.TryGetValue(key, out var value) ? value : null;
        public void AddOrUpdateCustomData(string key, string value) => _customData[key] = value;
        public void TryRemoveCustomData(string key) => _customData.TryRemove(key, out _);

        public IClient TryGetClientById(Guid id)
        {
            lock (_sync) return _clients.FirstOrDefault(c => c.Id == id);
        }

        public IOrder TryGetOrderById(Guid id)
        {
            lock (_sync) return _orders.FirstOrDefault(o => o.Id == id)?.Snapshot();
        }

        public IReadOnlyList<IOrder> GetOrders(bool includeDeletedOrStorned, bool throwIfNotAvailable)
        {
            lock (_sync) return _orders.Where(o => !(o is DeliveryOrder) && (includeDeletedOrStorned || o.Status != OrderStatus.DeletedOrStorned)).Select(o => o.Snapshot()).ToList();
        }

        public IDeliveryOrder TryGetDeliveryOrderById(Guid id) => TryGetOrderById(id) as IDeliveryOrder;

        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders(bool throwIfNotAvailable = true)
        {
            lock (_sync) return _orders.OfType<DeliveryOrder>().Select(o => (IDeliveryOrder)o.Snapshot()).ToList();
        }

        public ChangeSet<IDeliveryOrder> GetChangedDeliveryOrders(int revision)
        {
            lock (_sync) return new ChangeSet<IDeliveryOrder>(_revision);
        }

        public string TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            lock (_sync) return Live(order.Id).ExternalData.TryGetValue(key, out var value) ? value : null;
        }

        public IReadOnlyList<IProductGroup> GetProductGroups()
        {
            lock (_sync) return _productGroups.Keys.ToList();
        }

        public IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup group)
        {
            lock (_sync) return _productGroups[(Product)group].ToList();
        }
        #endregion

        public string GetDataStorageDirectoryPath() => _dataFolder;

        #region IViewManager
        public IInputDialogResult ShowInputDialog(string title, InputDialogTypes types, int? initialNumber, string initialText, string hint)
        {
            Show("DIALOG", title);
            var answer = ReadAnswer()?.Trim();
            // Only a number dialog answers with a number; no plug-in reads a text dialog's answer.
            return types.HasFlag(InputDialogTypes.Number) && int.TryParse(answer, out var number) ? new NumberInputDialogResult(number) : null;
        }

        public void ShowOkPopup(string title, string message, object owner) => Show("POPUP", $"{title}: {message}");
        public void ShowErrorPopup(string message, object owner) => Show("ERROR POPUP", message);
        #endregion

        #region ILog
        public void Info(string message) => Show("log", message);
        public void InfoFormat(string format, params object[] args) => Show("log", args.Length == 0 ? format : string.Format(format, args));
        public void Warn(string message) => Show("log WARN", message);
        public void Error(string message) => Show("log ERROR", message);
        public void Error(string message, Exception exception) => Show("log ERROR", message + " " + exception);
        public void ErrorFormat(string format, params object[] args) => Show("log ERROR", args.Length == 0 ? format : string.Format(format, args));
        #endregion

        private void Show(string kind, string text)
        {
            var line = $"{kind}: {text}";
            lock (Lines)
            {
                Lines.Add(line);
                Console.WriteLine(line);
            }
        }
    }
}
