/*
 * Checks the WelneTor booking and cancelling rules, the Obdetra HTTP client and the SMS texts
 * against an ObdetraServer on loopback that knows only fleet-1. xUnit runs the constructor again
 * for each test, and StartObdetra rewrites the WelneTor settings, so an API key that one test
 * changes is reset for the next. Newest reads the delivery order with the highest Revision, which
 * lets a test reach an order after the terminal has changed it.
 */
using System;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.WelneTor;
using Brarovo.Front.Api.WelneTor.Helpers;
using Brarovo.Front.Api.WelneTor.Models;
using Brarovo.Front.Api.WelneTor.Obdetra;
using FrontHost;
using Obdetra;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>The rules that booking, cancelling and the customer's SMS rest on.</summary>
    public class WelneTorRulesTests : IDisposable
    {
        private readonly ObdetraServer _obdetra = Host.StartObdetra(new[] { "fleet-1" });
        private readonly Terminal _terminal = Host.NewTerminal();

        public void Dispose() => _obdetra.Dispose();

        private Brarovo.Front.Api.Data.Orders.IDeliveryOrder Newest() => PluginContext.Operations.GetDeliveryOrders().OrderBy(o => o.Revision).Last();

        [Fact]
        public void TheBookingFilterTakesOnlyAnUpToDateNewOrderOfTheRobotCourierWithCoordinates()
        {
            var processor = new ObdetraProcessor();
            _terminal.AddDeliveryOrder(1, "Robot", 55.29, 25.05, "+15550001");
            var first = _terminal.Delivery(1);
            Assert.True(processor.FilterReadyForBookingOrders(first));

            _terminal.AddDeliveryOrder(2, "Bob", 55.29, 25.05, "+15550001");
            // Once another order exists, the handle taken earlier for order 1 no longer passes.
            // Order 2 fails on its courier, Bob.
            Assert.False(processor.FilterReadyForBookingOrders(first));
            Assert.False(processor.FilterReadyForBookingOrders(_terminal.Delivery(2)));

            _terminal.AddDeliveryOrder(3, "robot", null, null, "+15550001");
            // Both the lowercase courier name and the missing coordinates differ here, so this
            // case alone does not show which of them the filter refuses.
            Assert.False(processor.FilterReadyForBookingOrders(_terminal.Delivery(3)));

            _terminal.AddDeliveryOrder(4, "Robot", 55.29, 25.05, "+15550001");
            _terminal.CancelOrder(4);
            Assert.False(processor.FilterReadyForBookingOrders(Newest()));
        }

        [Fact]
        public void TheCancelFilterTakesACourierChangeOrAStornoOfATrackedOrderOnly()
        {
            var processor = new ObdetraProcessor();
            _terminal.AddDeliveryOrder(5, "Robot", 55.29, 25.05, "+15550001");
            // Before booking, the order is not cancelable, and booking alone does not make it so.
            // A courier change or a cancel after TryBookOttobot does.
            Assert.False(processor.FilterReadyForCancelingOrders(_terminal.Delivery(5)));

            processor.TryBookOttobot(_terminal.Delivery(5));
            Assert.False(processor.FilterReadyForCancelingOrders(_terminal.Delivery(5)));
            _terminal.ChangeCourier(5, "Bob");
            Assert.True(processor.FilterReadyForCancelingOrders(_terminal.Delivery(5)));

            _terminal.AddDeliveryOrder(6, "Robot", 55.29, 25.05, "+15550001");
            processor.TryBookOttobot(_terminal.Delivery(6));
            _terminal.CancelOrder(6);
            Assert.True(processor.FilterReadyForCancelingOrders(Newest()));
        }

        [Fact]
        public void TheOrderHelpersGiveUpOnAnOrderThatIsNoLongerFound()
        {
            _terminal.AddDeliveryOrder(7, "Robot", 55.29, 25.05, "+15550001");
            var gone = _terminal.Delivery(7);
            // Making a new terminal leaves order 7 unfound. The 10-second wait fails the test if
            // any helper hangs instead of returning.
            Host.NewTerminal();

            var helpers = System.Threading.Tasks.Task.Run(() =>
            {
                DeliveryOrderHelper.ResetCourier(gone, "No robot");
                DeliveryOrderHelper.UpdateOrderData(gone.Id, new OrderStatusResponse());
                DeliveryOrderHelper.DeleteOrderData(gone.Id);
            });
            Assert.True(helpers.Wait(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void TheHttpClientAcceptsOnlyTheStatusesThatEachCallAllows()
        {
            var client = new ObdetraHttpClient();
            var id = Guid.NewGuid().ToString();
            var request = new FleetFeasibilityRequest { OrderId = id, FleetId = "fleet-1", Pickup = new Pickup(55.28, 25.04), Delivery = new Delivery(55.29, 25.05) };
            client.MakeBooking(new BookingRequest(request));

            // Cancelling the same booking twice gives A200 and then B020, both as results rather
            // than exceptions.
            Assert.Equal("A200", client.CancelBooking(id).Status);
            Assert.Equal("B020", client.CancelBooking(id).Status);
            Assert.Equal("order not found", Assert.Throws<ExternalOperationFailedException>(() => client.GetOrderStatus("unknown")).Message);
            request.FleetId = "fleet-9";
            Assert.Equal("fleetId not found", Assert.Throws<ExternalOperationFailedException>(() => client.GetFleetFeasibility(request)).Message);
        }

        [Fact]
        public void TheHttpClientNeedsAnApiKeyThatTheServiceAccepts()
        {
            // An empty key is refused by the constructor before any request is made. A wrong key
            // is refused by the server on the first call.
            Settings.Default["APIKey"] = "";
            Assert.Throws<PluginSettingsException>(() => new ObdetraHttpClient());

            Settings.Default["APIKey"] = "wrong-key";
            Assert.Equal("invalid token or expired token", Assert.Throws<ExternalOperationFailedException>(() => new ObdetraHttpClient().GetFleetList()).Message);
        }

        [Fact]
        public void SmsTextsExistForTheRobotHavingTheOrderAndWaitingAtTheDropOffOnly()
        {
            var status = new OrderStatusResponse { StatusCode = (int)ObdetraOrderStatus.OrderPickedUp, RobotId = "r1", DeliveryPin = "1234", TrackingUrl = "http://t" };
            // The picked-up text puts a line break before the tracking link. The drop-off text
            // uses a full stop instead and shows Unknown for a null pin.
            Assert.Equal("Order will be delivered by robot r1. Pin code: 1234\r\nTrack your order: http://t", MessageHelper.GetSMSText(status));

            status.StatusCode = (int)ObdetraOrderStatus.WaitingDropoff;
            status.DeliveryPin = null;
            Assert.Equal("ROBOT has arrived. Pin code: Unknown. Track your order: http://t", MessageHelper.GetSMSText(status));

            status.StatusCode = (int)ObdetraOrderStatus.WaitingPickup;
            Assert.Throws<NotSupportedException>(() => MessageHelper.GetSMSText(status));
        }
    }
}
