/*
 * Runs the JalnoFen plugin against a fresh terminal and the one shared messaging server, then
 * checks the texts and survey transactions that server recorded. xUnit builds a new instance for
 * each test, but the server's lists grow over the whole run, so each test uses its own order and
 * phone numbers. A plugin that a test starts is kept in _plugin so that Dispose stops it.
 */
using System;
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.JalnoFen;
using Brarovo.Front.Api.JalnoFen.CALVAVEX.DTO;
using Brarovo.Front.Api.JalnoFen.Helpers;
using FrontHost;
using Xunit;
using JalnoFenSettings = Brarovo.Front.Api.JalnoFen.Properties.Settings;

namespace BackEnd.Tests
{
    /// <summary>JalnoFen as the terminal runs it, with the survey and SMS stand-ins on loopback.</summary>
    public class JalnoFenTests : IDisposable
    {
        private static readonly string[] Pizza = { "PIZZA:Margherita" };
        /// <summary>
        /// Declared before _terminal so the messaging server exists, and JalnoFen's settings point
        /// at it, before the terminal is made or any plugin reads them.
        /// </summary>
        private readonly Messaging.MessagingServer _services = Host.Messaging;
        private readonly Terminal _terminal = Host.NewTerminal();
        private JalnoFen _plugin;

        public void Dispose() => _plugin?.Dispose();

        [Fact]
        public void TheReadySmsOfATakeAwayOrderReachesTheCustomerOnce()
        {
            _plugin = new JalnoFen();
            _terminal.AddOrder(301, OrderServiceTypes.TakeOut, "+15550301", Pizza, "Cash", 20);
            _terminal.MarkKitchenOrderReady(301);
            _terminal.WaitIdle();
            // Marking the same order ready a second time must not send another text, so the count
            // below stays at 1.
            _terminal.MarkKitchenOrderReady(301);
            _terminal.WaitIdle();

            Assert.Equal(1, Host.TextsTo("+15550301"));
            Assert.Contains(("Infobip", "+15550301", "Your order 301 is ready."), _services.Texts);
        }

        [Fact]
        public void AClosedOrdersTransactionReachesTheSurveyAndItsInvitationIsStored()
        {
            _plugin = new JalnoFen();
            _terminal.AddOrder(302, OrderServiceTypes.TakeOut, "+15550302", Pizza, "Cash", 20);
            _terminal.MarkKitchenOrderReady(302);
            _terminal.WaitIdle();
            _terminal.CloseOrder(302);
            _terminal.WaitIdle();

            Assert.Single(_services.Transactions, t => t.Value<string>("transaction_id") == "302");
            var stored = MessageHelper.Storage.TryGetClientForOrder(_terminal.Order(302).Id);
            Assert.True(stored.NeedSendSecondMessage);
            // The stored invitation must hold a survey link on the server's loopback address that
            // ends in ten lowercase hex digits.
            Assert.Matches(@"^Tell us how we did: http://127\.0\.0\.1:\d+/survey/AE/[0-9a-f]{10}$", stored.Message);
        }

        [Fact]
        public void ADueFollowUpIsSentOnceAndMarkedSent()
        {
            _plugin = new JalnoFen();
            _terminal.AddOrder(303, OrderServiceTypes.TakeOut, "+15550303", Pizza, "Cash", 20);
            _terminal.CloseOrder(303);
            _terminal.WaitIdle();
            _plugin.Dispose();
            Assert.Equal(0, Host.TextsTo("+15550303"));

            // With the flag set, the constructor sends the due follow-up before it returns,
            // because the count is checked right after with no wait. Host set
            // SecondSMSDelayInMinutes to 0, so the closed order is already due.
            MessageHelper.IsStartSendSecondMessages = true;
            _plugin = new JalnoFen();
            Assert.Equal(1, Host.TextsTo("+15550303"));
            Assert.True(MessageHelper.Storage.TryGetClientForOrder(_terminal.Order(303).Id).IsSecondSend);

            // A second start with the flag set finds the row already marked sent, so the count
            // stays at 1.
            _plugin.Dispose();
            MessageHelper.IsStartSendSecondMessages = true;
            _plugin = new JalnoFen();
            Assert.Equal(1, Host.TextsTo("+15550303"));
        }

        [Fact]
        public void NothingStartsOffTheMainTerminal()
        {
            // This terminal is flagged as not main and is made after _terminal, so it is the
            // newest one when the plugin starts.
            var terminal = Host.NewTerminal(isMainTerminal: false);
            _plugin = new JalnoFen();
            terminal.AddOrder(304, OrderServiceTypes.TakeOut, "+15550304", Pizza, "Cash", 20);
            terminal.MarkKitchenOrderReady(304);
            terminal.CloseOrder(304);
            terminal.WaitIdle();

            Assert.True(terminal.Shown("WARNING: [JalnoFen] Плагин был запущен не на основном терминале"));
            Assert.Equal(0, Host.TextsTo("+15550304"));
            Assert.DoesNotContain(_services.Transactions, t => t.Value<string>("transaction_id") == "304");
        }

        [Fact]
        public void TheTransactionCarriesServiceModeCouponFlagOrderSourceAndMenuCategories()
        {
            _terminal.AddClient("Bea", "+15550305", "talabat");
            // Only order 305 has a client added with a third value and an extra argument of 5. It
            // is the order expected to give Coupon_used Y and Third Party Delivery.
            _terminal.AddOrder(305, OrderServiceTypes.DeliveryByCourier, "+15550305", new[] { "PIZZAS:Margherita", "SNACKS:Nuts", "BEVERAGES:Cola" }, "Card", 30, 5);
            _terminal.AddOrder(306, OrderServiceTypes.DeliveryPickUp, "+15550306", Pizza, "Cash", 10);
            _terminal.AddOrder(307, OrderServiceTypes.TakeOut, "+15550307", Pizza, "Cash", 10);

            var delivery = _terminal.Order(305).ToTransactionData();
            Assert.Equal("delivery", delivery.Service_mode);
            Assert.Equal("Y", delivery.Coupon_used);
            Assert.Equal("Third Party Delivery", delivery.Order_source);
            // Categories follow the item prefixes in order: PIZZAS gives Pizza, SNACKS gives null,
            // and BEVERAGES gives Drinks.
            Assert.Equal(new[] { "Pizza", null, "Drinks" }, delivery.Items.Select(i => i.Menu_category));
            var pickUp = _terminal.Order(306).ToTransactionData();
            Assert.Equal("carryout", pickUp.Service_mode);
            Assert.Equal("N", pickUp.Coupon_used);
            Assert.Equal("Online", pickUp.Order_source);
            Assert.Equal("dine-in", _terminal.Order(307).ToTransactionData().Service_mode);
        }

        [Fact]
        public void OnlyATakeAwayOrderWithACustomersPhoneIsValidForTheReadySms()
        {
            _terminal.AddOrder(308, OrderServiceTypes.TakeOut, "+15550308", Pizza, "Cash", 10);
            _terminal.AddOrder(309, OrderServiceTypes.DeliveryByCourier, "+15550309", Pizza, "Cash", 10);
            // Order 309 has a phone but is not TakeOut, and order 310 differs in both type and
            // phone; both must fail.
            _terminal.AddOrder(310, OrderServiceTypes.DriveThrough, "-", Pizza, "Cash", 10);

            Assert.True(OrderHelper.CheckOrderValidity(_terminal.Order(308).Id));
            Assert.False(OrderHelper.CheckOrderValidity(_terminal.Order(309).Id));
            Assert.False(OrderHelper.CheckOrderValidity(_terminal.Order(310).Id));
            Assert.False(OrderHelper.CheckOrderValidity(Guid.NewGuid()));
        }

        [Fact]
        public void TheSmsGoesThroughTheProviderThatTheSettingNames()
        {
            // These settings are shared with later tests, so the finally block sets the provider
            // back to Infobip and restores the password Host set.
            try
            {
                JalnoFenSettings.Default["SmsProvider"] = "engagex";
                MessageHelper.SendSMSMessage("+15550311", "hello");
                Assert.Contains(("EngageX", "+15550311", "hello"), _services.Texts);

                // Twillio does not throw: the failure is logged on the terminal and no text
                // reaches the server. An unknown name such as Pigeon throws
                // PluginSettingsException.
                JalnoFenSettings.Default["SmsProvider"] = "Twillio";
                MessageHelper.SendSMSMessage("+15550312", "hello");
                Assert.True(_terminal.Shown("SendingSMS, unable to send message"));
                Assert.Equal(0, Host.TextsTo("+15550312"));

                JalnoFenSettings.Default["SmsProvider"] = "Pigeon";
                Assert.Throws<PluginSettingsException>(() => MessageHelper.SendSMSMessage("+15550313", "hello"));

                JalnoFenSettings.Default["InfobipPassword"] = "wrong-password";
                // With a wrong password the server refuses the login. The processor must log
                // Invalid login details and must not show the word Authorization in the log or in
                // its exception.
                var refused = Assert.ThrowsAny<Exception>(() => new Brarovo.Front.Api.JalnoFen.Infobip.InfobipProcessor().TrySendSMS("+15550314", "hello"));
                Assert.True(_terminal.Shown("Invalid login details"));
                Assert.False(_terminal.Shown("Authorization") || refused.ToString().Contains("Authorization"));
            }
            finally
            {
                JalnoFenSettings.Default["SmsProvider"] = "Infobip";
                JalnoFenSettings.Default["InfobipPassword"] = "password";
            }
        }
    }
}
