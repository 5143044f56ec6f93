/*
 * Checks that the order storage creates its database file under the terminal's data storage
 * directory on the first insert, and that it finds an order by its number and returns null for a
 * number never stored.
 */
using System;
using System.IO;
using Brarovo.Front.Api.WelneTor.Models;
using Brarovo.Front.Api.WelneTor.Storage;
using Xunit;

namespace BackEnd.Tests
{
    public class WelneTorStorageTests
    {
        [Fact]
        public void CreatesTheDatabaseAndFindsAStoredOrderByItsNumber()
        {
            // The database file is expected under this terminal's data storage directory, so the
            // terminal is created before the storage writes anything.
            var terminal = Host.NewTerminal();
            var storage = new Storage();
            var id = Guid.NewGuid();
            storage.Insert(new OrderEntity { OrderId = id, Number = 42, ClientId = Guid.NewGuid(), CreateDate = DateTime.Now, ExternalDeliveryStatus = ObdetraOrderStatus.Unknown });

            Assert.True(File.Exists(Path.Combine(terminal.GetDataStorageDirectoryPath(), "Brarovo.Front.Api.WelneTor", "ObdetraDeliveryStorage.sdf")));
            var found = storage.TryGetOrderByNum(42);
            Assert.Equal(id, found.OrderId);
            Assert.Null(storage.TryGetOrderByNum(43));
        }
    }
}
