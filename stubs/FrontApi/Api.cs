// Stand-in for the point-of-sale terminal's Front API (the host program is not rebuilt here):
// only the types and members that the plug-ins call. The terminal itself is played by stubs/FrontHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static ILog Log { get; private set; }
        public static IOperationService Operations { get; private set; }
        public static INotificationService Notifications { get; private set; }
        public static IPluginIntegrationService Integration { get; private set; }

        /// <summary>Set by the host before it constructs a plug-in.</summary>
        public static void Initialize(ILog log, IOperationService operations, INotificationService notifications, IPluginIntegrationService integration)
        {
            Log = log;
            Operations = operations;
            Notifications = notifications;
            Integration = integration;
        }
    }

    public interface ILog
    {
        void Info(string message);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string format, params object[] args);
    }

    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();
    }

    public interface INotificationService
    {
        IObservable<(CultureInfo culture, CultureInfo uiCulture)> CurrentCultureChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
    }

    public interface IHostTerminalSettings
    {
        CultureInfo Culture { get; }
        CultureInfo UICulture { get; }
        bool IsMainTerminal { get; }
    }

    public interface IEditSession
    {
        void ChangeDeliveryCourier(bool isCourierChangedManually, IDeliveryOrder order, IUser courier);
        void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrder order);
        void ChangeDeliveryProblemComment(string comment, IDeliveryOrder order);
        void ChangeDeliveryComment(string comment, IDeliveryOrder order);
        void SetDeliveryDelivered(IDeliveryOrder order);
        void AddOrderExternalData(string key, string value, bool isPublic, IOrder order);
        void DeleteOrderExternalData(string key, IOrder order);
    }

    public interface IOperationService
    {
        void AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
        void AddNotificationMessage(string message, string source, TimeSpan? duration = null);
        void AddWarningMessage(string message, string source, TimeSpan? duration = null);
        void AddErrorMessage(string message, string source, TimeSpan? duration = null);
        IHostTerminalSettings GetHostTerminalSettings();
        IRestaurant GetHostRestaurant();
        ICredentials AuthenticateByPin(string pin);
        void ExecuteContinuousOperation(Action<IOperationService> operation);
        T ExecuteContinuousOperation<T>(Func<IOperationService, T> operation);
        IEditSession CreateEditSession();
        void SubmitChanges(IEditSession editSession, ICredentials credentials);
        string TryGetCustomData(string key);
        void AddOrUpdateCustomData(string key, string value);
        void TryRemoveCustomData(string key);
        IClient TryGetClientById(Guid id);
        IOrder TryGetOrderById(Guid id);
        IReadOnlyList<IOrder> GetOrders(bool includeDeletedOrStorned, bool throwIfNotAvailable);
        IDeliveryOrder TryGetDeliveryOrderById(Guid id);
        IReadOnlyList<IDeliveryOrder> GetDeliveryOrders(bool throwIfNotAvailable = true);
        ChangeSet<IDeliveryOrder> GetChangedDeliveryOrders(int revision);
        string TryGetOrderExternalDataByKey(IOrder order, string key);
        IReadOnlyList<IProductGroup> GetProductGroups();
        IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup group);
    }
}

namespace Brarovo.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Brarovo.Front.Api.Exceptions
{
    public class PluginSettingsException : Exception
    {
        public PluginSettingsException(string message) : base(message) { }
    }

    public class ExternalOperationFailedException : Exception
    {
        public ExternalOperationFailedException(string message) : base(message) { }
    }

    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
    }

    public class EntityAlreadyInUseException : Exception
    {
        public EntityAlreadyInUseException(string message) : base(message) { }
    }

    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(string message) : base(message) { }
    }

    public class EntityUsingException : Exception
    {
        public EntityUsingException(string message) : base(message) { }
    }
}

namespace Brarovo.Front.Api.UI
{
    public interface IReceiptPrinter
    {
    }

    public interface IViewManager
    {
        Data.View.IInputDialogResult ShowInputDialog(string title, Data.View.InputDialogTypes types, int? initialNumber, string initialText, string hint);
        void ShowOkPopup(string title, string message, object owner);
        void ShowErrorPopup(string message, object owner);
    }
}

namespace Brarovo.Front.Api.Data.View
{
    [Flags]
    public enum InputDialogTypes
    {
        Number = 1,
        Text = 2
    }

    public interface IInputDialogResult
    {
    }

    public sealed class NumberInputDialogResult : IInputDialogResult
    {
        public NumberInputDialogResult(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
