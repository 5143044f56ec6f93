/*
 * Runs the WelneTor plug-in end to end against a terminal from Host and an Obdetra server on
 * loopback, whose Requests list records each endpoint called, in order. The constructor runs for
 * every test and starts the server with one fleet and a 60-second status delay; Configure replaces
 * that server when a test needs no fleets or a one-second delay. Start constructs the plug-in only
 * after that setup. Book adds a robot order and waits for both the booking notice and an idle
 * terminal before the test goes on. Dispose ends the plug-in and then the server.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.WelneTor;
using Brarovo.Front.Api.WelneTor.Storage;
using FrontHost;
using Obdetra;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>WelneTor as the terminal runs it: constructed in the stand-in terminal, with the Obdetra stand-in on loopback.</summary>
    public class WelneTorTests : IDisposable
    {
        /// <summary>
        /// External data key that holds the booking status text: it contains the pickup pin after a
        /// booking and is null after a cancellation.
        /// </summary>
        private const string StatusKey = "ObdetraStatus";
        private ObdetraServer _obdetra;
        /// <summary>
        /// Set by the field initialiser, so every test gets a fresh terminal before any plug-in is
        /// constructed.
        /// </summary>
        private readonly Terminal _terminal = Host.NewTerminal();
        private WelneTor _plugin;

        public WelneTorTests()
        {
            Configure(new[] { "fleet-1" }, delayInSec: 60);
        }

        /// <summary>
        /// Disposes the running server before starting another, so a test can replace the
        /// constructor's default fleet list and delay; tests call it before Start.
        /// </summary>
        private void Configure(string[] fleets, int delayInSec)
        {
            _obdetra?.Dispose();
            _obdetra = Host.StartObdetra(fleets, delayInSec);
        }

        /// <summary>
        /// Kept out of the constructor so that a test can change settings or the server before the
        /// plug-in starts.
        /// </summary>
        private void Start() => _plugin = new WelneTor();

        /// <summary>
        /// Waiting for the booking notice and then for idleness keeps later steps, such as
        /// cancelling or sending the order on its way, from running before the booking completes.
        /// </summary>
        private void Book(int number)
        {
            _terminal.AddDeliveryOrder(number, "Robot", 55.29, 25.05, "+15550001");
            Host.WaitUntil(() => _terminal.Shown("A delivery robot is booked."));
            _terminal.WaitIdle();
        }

        /// <summary>
        /// _plugin is null when a test never called Start or has already disposed and cleared it,
        /// hence the null check; _obdetra is always set by the constructor.
        /// </summary>
        public void Dispose()
        {
            _plugin?.Dispose();
            _obdetra.Dispose();
        }

        [Fact]
        public void StartsAndAddsItsButton()
        {
            Start();

            Assert.True(_terminal.Shown("NOTIFICATION: [WelneTor] The robot delivery plug-in has started."));
            _terminal.ReadAnswer = () => "1";
            _terminal.PressPluginButton();
            Assert.True(_terminal.Shown("BUTTON: Robot delivery status"));
        }

        [Fact]
        public void AStartWithoutAnApiKeyOrWithABadUrlIsReportedAsAWarning()
        {
            // An empty API key must stop the start with a warning that names the missing setting.
            Settings.Default["APIKey"] = "";
            Start();
            Assert.True(_terminal.Shown("WARNING: [WelneTor] The robot delivery plug-in could not start."));
            Assert.True(_terminal.Shown("APIKey setting is not set"));

            Settings.Default["APIKey"] = "test-key";
            Settings.Default["ObdetraServerURL"] = "ftp://127.0.0.1/";
            // A fresh terminal holds only this second attempt's messages, where a URL that is not
            // HTTP is expected to produce both an error and the start warning.
            var second = Host.NewTerminal();
            new WelneTor();
            Assert.True(second.Shown("ERROR: [WelneTor] Error :: The robot delivery plug-in could not start."));
            Assert.True(second.Shown("WARNING: [WelneTor] The robot delivery plug-in could not start."));
        }

        [Fact]
        public void BooksARobotAndWritesItsStatusAndPickupPinToTheOrder()
        {
            Start();
            Book(101);

            // Booking is expected as a fixed sequence, so an extra or reordered call makes the
            // Take(4) comparison fail.
            Assert.Equal(new[] { "fleet/list", "order/feasibility", "order/booking", "order/status" }, _obdetra.Requests.Take(4));
            var order = _terminal.Delivery(101);
            // A new Storage reads the database the plug-in wrote: the order number maps to the
            // terminal's order id, and an external booking record exists for it.
            var stored = new Storage();
            Assert.Equal(order.Id, stored.TryGetOrderByNum(101).OrderId);
            Assert.NotNull(stored.TryGetExternalOrderByOrderId(order.Id));
            Assert.Contains("pickupPin", _terminal.ExternalData(101, StatusKey));
            Assert.Contains("Obdetra pickup pin is:", order.Comment);
        }

        [Fact]
        public void WithNoFleetsWarnsAndResetsTheCourier()
        {
            // With an empty fleet list the plug-in must warn and never reach the booking call,
            // which leaves the order without a courier.
            Configure(new string[0], 60);
            Start();
            _terminal.AddDeliveryOrder(102, "Robot", 55.29, 25.05, "+15550001");

            Host.WaitUntil(() => _terminal.Shown("WARNING: [WelneTor] No delivery robot is available."));
            _terminal.WaitIdle();
            Assert.Null(_terminal.Delivery(102).Courier);
            Assert.DoesNotContain("order/booking", _obdetra.Requests);
        }

        [Fact]
        public void AnErrorAnswerShowsTheErrorAndResetsTheCourier()
        {
            Start();
            // Differs from the booked orders only in its first coordinate; the server's error
            // answer is expected to be shown verbatim and the courier cleared.
            _terminal.AddDeliveryOrder(103, "Robot", 57.0, 25.05, "+15550001");

            Host.WaitUntil(() => _terminal.Shown("ERROR: [WelneTor] Error :: order unfeasible by the fleet"));
            _terminal.WaitIdle();
            Assert.Null(_terminal.Delivery(103).Courier);
        }

        [Fact]
        public void CancellingATrackedOrderCancelsItsBooking()
        {
            Start();
            Book(104);
            // Cancellation runs asynchronously, so the test waits for the notice and for idleness
            // before it checks the cancel call and the cleared status key.
            _terminal.CancelOrder(104);

            Host.WaitUntil(() => _terminal.Shown("Robot delivery of order 104 is cancelled."));
            _terminal.WaitIdle();
            Assert.Contains("order/cancel", _obdetra.Requests);
            Assert.Null(_terminal.ExternalData(104, StatusKey));
        }

        [Fact]
        public void ChangingTheCourierOfATrackedOrderCancelsItsBooking()
        {
            Start();
            Book(105);
            // Moving the order to another courier is expected to cancel the booking in the same
            // way as cancelling the order.
            _terminal.ChangeCourier(105, "Bob");

            Host.WaitUntil(() => _terminal.Shown("Robot delivery of order 105 is cancelled."));
        }

        [Fact]
        public void PollsTheRobotTextsTheCustomerAndSetsTheOrderDelivered()
        {
            // A one-second delay lets status polling step through the whole delivery within the
            // 30-unit wait below.
            Configure(new[] { "fleet-1" }, 1);
            Start();
            Book(106);
            _terminal.SendOnWay(106);

            Host.WaitUntil(() => _terminal.Shown("Order 106 has been delivered by the robot."), 30);
            Assert.True(_terminal.Shown("Order 106: the robot is waiting."));
            Assert.True(_terminal.Shown("The robot has the order."));
            // Each customer text must be sent exactly once across repeated polls, and the SMS send
            // itself is expected to fail and be logged.
            Assert.Equal(1, _terminal.Count("messageBody : Order will be delivered by robot robot-fleet-1"));
            Assert.Equal(1, _terminal.Count("messageBody : ROBOT has arrived"));
            Assert.True(_terminal.Shown("SendingSMS, unable to send message"));
            Assert.Contains("RobotId - robot-fleet-1", _terminal.ExternalData(106, "ObdetraCustomerInfo"));
            Assert.Equal(DeliveryStatus.Delivered, _terminal.Delivery(106).DeliveryStatus);

            // The first sleep lets any poll already in progress finish; an unchanged count after
            // the second shows polling has stopped for the delivered order.
            Thread.Sleep(2500);
            var polled = _obdetra.Requests.Count;
            Thread.Sleep(2500);
            Assert.Equal(polled, _obdetra.Requests.Count);
        }

        [Fact]
        public void TheMenuButtonShowsABookingsStatusOrThatItIsNotFound()
        {
            Start();
            Book(107);

            // ReadAnswer supplies the order number that the button prompts for.
            _terminal.ReadAnswer = () => "107";
            _terminal.PressPluginButton();
            Assert.True(_terminal.Shown("POPUP: Robot delivery of order 107: Status: "));
            Assert.True(_terminal.Shown("Pickup pin: "));

            _terminal.ReadAnswer = () => "999";
            _terminal.PressPluginButton();
            Assert.True(_terminal.Shown("POPUP: Robot delivery of order 999: No robot booking was found for order 999."));

            // With the server gone, the status lookup fails and is expected to show an error
            // popup.
            _obdetra.Dispose();
            _terminal.ReadAnswer = () => "107";
            _terminal.PressPluginButton();
            Assert.True(_terminal.Shown("ERROR POPUP: "));
        }

        [Fact]
        public void CultureChangesSetThePluginsCulturesAndDisposeEndsTheSubscriptions()
        {
            Start();
            _terminal.ChangeCulture("fr-FR");
            _terminal.WaitIdle();
            // The culture change reaches the process-wide default cultures, which are reset at
            // once so that later tests do not inherit fr-FR.
            Assert.Equal("fr-FR", CultureInfo.DefaultThreadCurrentUICulture.Name);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;

            // After Dispose, a new robot order must cause no requests at all, which shows the
            // plug-in no longer reacts to terminal events.
            _plugin.Dispose();
            _plugin = null;
            _terminal.AddDeliveryOrder(108, "Robot", 55.29, 25.05, "+15550001");
            _terminal.WaitIdle();
            Assert.Empty(_obdetra.Requests);
        }

        [Fact]
        public void AfterARestartBookedOrdersArePolledAgain()
        {
            Start();
            Book(109);
            // The booked order stays in storage, so a new plug-in with a one-second check delay
            // must resume polling order 109.
            _plugin.Dispose();

            Settings.Default["StatusCheckDelayInSec"] = 1;
            _plugin = new WelneTor();
            Host.WaitUntil(() => _terminal.Shown("Order 109: the robot is waiting."));
        }
    }
}
