/*
 * Checks JalnoFen's Storage against its SQL CE database file. One test writes a Client row with
 * direct SQL and reads it back through Storage. The other stores clients through AddClientToDB and
 * checks which ones are picked for the second message.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.JalnoFen.Storage;
using Xunit;

namespace BackEnd.Tests
{
    public class JalnoFenStorageTests
    {
        [Fact]
        public void AnOlderDatabaseIsMigratedWhenOpenedAndItsRowsKeepTheirValues()
        {
            var terminal = Host.NewTerminal();
            // The file goes into the JalnoFen folder of the new terminal's data directory, named
            // JalnoFenStorage.sdf, before any Storage exists. Storage therefore finds this table
            // and row already present when it opens the database.
            var folder = Path.Combine(terminal.GetDataStorageDirectoryPath(), "Brarovo.Front.Api.JalnoFen");
            Directory.CreateDirectory(folder);
            var orderId = Guid.NewGuid();
            var closedAt = new DateTime(2026, 12, 1, 18, 30, 0);
            using (var connection = new SqlCeConnection("Data Source = " + Path.Combine(folder, "JalnoFenStorage.sdf")))
            {
                connection.Open();
                // The row sets both IsSend and NeedSendSecondMessage to 1, and the asserts below
                // expect both IsFirstSend and IsSecondSend to read back as true.
                new SqlCeCommand("CREATE TABLE Client (Id UNIQUEIDENTIFIER PRIMARY KEY, ClientId UNIQUEIDENTIFIER, CreatedAt DATETIME, ClosedAt DATETIME, Message NVARCHAR(255), " +
                    "Phone NVARCHAR(255), OrderId UNIQUEIDENTIFIER, IsSend BIT, NeedSendSecondMessage BIT, Response NVARCHAR(255), ResponseStatus INT, " +
                    "FirstName NVARCHAR(255), LastName NVARCHAR(255), Email NVARCHAR(255), OrderTypeName NVARCHAR(255))", connection).ExecuteNonQuery();
                var insert = new SqlCeCommand("INSERT INTO Client VALUES (@id, @clientId, @createdAt, @closedAt, 'invite', '+15550001', @orderId, 1, 1, 'sent', 0, 'Ann', '', '', 'TakeOut')", connection);
                insert.Parameters.AddWithValue("@id", Guid.NewGuid());
                insert.Parameters.AddWithValue("@clientId", Guid.NewGuid());
                insert.Parameters.AddWithValue("@createdAt", closedAt.AddMinutes(-20));
                insert.Parameters.AddWithValue("@closedAt", closedAt);
                insert.Parameters.AddWithValue("@orderId", orderId);
                insert.ExecuteNonQuery();
            }

            var client = new Storage().TryGetClientForOrder(orderId);

            // The DateTime written as a parameter must come back equal, so the value has to
            // survive the round trip through the file.
            Assert.Equal(closedAt, client.ClosedAtt);
            Assert.True(client.IsSecondSend);
            Assert.True(client.IsFirstSend);
            Assert.Equal("invite", client.Message);
            Assert.Equal("Ann", client.FirstName);
        }

        [Fact]
        public void AStoredClientIsPickedForTheSecondMessageOnlyOnceItsOrderIsClosedAndTheFollowUpIsWanted()
        {
            var terminal = Host.NewTerminal();
            var storage = new Storage();
            terminal.AddOrder(1, OrderServiceTypes.TakeOut, "+15550001", new[] { "PIZZA:Margherita" }, "Cash", 20);
            terminal.AddOrder(2, OrderServiceTypes.TakeOut, "+15550002", new[] { "PIZZA:Margherita" }, "Cash", 20);
            var client = terminal.TryGetClientById(terminal.Order(1).CustomerIds[0]);

            storage.AddClientToDB(client, terminal.Order(1), "invite", needSendSecondSms: true);
            storage.AddClientToDB(null, terminal.Order(2), "ready", IsFirstSend: true);
            // Both orders are still open, so nothing is due yet, even though order 1 asked for the
            // second SMS.
            Assert.Empty(storage.TryGetAllClientForSendingMessages());

            terminal.CloseOrder(1);
            terminal.CloseOrder(2);
            // The same orders are added again with a null message after closing. Order 1 still
            // comes back carrying "invite", so the null did not replace the earlier text, and
            // order 2 is not due.
            storage.AddClientToDB(client, terminal.Order(1), null);
            storage.AddClientToDB(null, terminal.Order(2), null);

            var due = storage.TryGetAllClientForSendingMessages().Single();
            Assert.Equal(terminal.Order(1).Id, due.OrderId);
            Assert.Equal("invite", due.Message);
            Assert.True(storage.IsFirstMessageSend(terminal.Order(2).Id));
        }
    }
}
