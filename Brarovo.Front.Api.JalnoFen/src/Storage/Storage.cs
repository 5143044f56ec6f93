/*
 * Owns the local SQL Server Compact file that tracks per-order client messaging state and offers
 * simple operations on it. The constructor resolves the file path under the integration's data
 * directory, builds the connection string, and makes sure the folders and database file exist.
 * Every operation opens its own short-lived DataContext in a using block, so each call repeats
 * that context's schema checks. AddClientToDB combines a lookup with an insert or an update,
 * inserting only when the order has no row yet.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using Brarovo.Front.Api.JalnoFen.Helpers;
using Brarovo.Front.Api.JalnoFen.Properties;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.JalnoFen.Storage
{
    internal sealed class Storage
    {
        #region Поля и свойства
        private string _connectionString;
        private string storageFolderPath;

        /// <summary>
        /// Max Database Size is in megabytes and the lock timeout in milliseconds, so a blocked
        /// operation waits up to 300000 ms (five minutes) for a lock.
        /// </summary>
        private const string ConnectionStringFormat = "Persist Security Info = False; Data Source = {0}; File Mode = 'Read Write'; Max Database Size = 2048; SSCE:Default Lock Timeout=300000; Flush interval = 1";
        private const string DbExtension = ".sdf";

        private static string DbName => "JalnoFenStorage";
        private string DbFileName => DbName + DbExtension;

        /// <summary>
        /// Set once in PrepareEnvironment and read by CheckStorageFolder, so it must be assigned
        /// before that check runs.
        /// </summary>
        private string DatabaseFileFullPath { get; set; }
        private static string RootFolderName => PluginContext.Integration.GetDataStorageDirectoryPath();
        /// <summary>
        /// The subfolder is named after this assembly, giving a path like &lt;data
        /// dir&gt;/&lt;assembly name&gt;/JalnoFenStorage.sdf.
        /// </summary>
        private string SubFolderName => GetType().Assembly.GetName().Name;

        private string StorageFolderPath
        {
            get
            {
                // Builds the folder path on first use and caches it; later reads return the cached
                // value.
                if (string.IsNullOrEmpty(storageFolderPath))
                {
                    storageFolderPath = Path.Combine(RootFolderName, SubFolderName);
                }

                return storageFolderPath;
            }
        }

        private static readonly ILog Log = PluginContext.Log;
        #endregion

        #region Конструкторы
        internal Storage()
        {
            PrepareEnvironment();
        }
        #endregion

        #region Private members
        private DataContext GetDataContext()
        {
            // Each call gets a new connection and context, so operations share no state.
            var connection = new SqlCeConnection(_connectionString);
            return new DataContext(connection);
        }

        private DataContext GetDataContext(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(Resources.ConnectionString);
            }

            return new DataContext(connection);
        }

        private void RecreateDatabaseAndTryRestoreDatabaseData()
        {
            Log.Info("Started restoring DB");
            // Building the context already runs Initialize, which creates the file when none
            // exists. Deleting and creating it again then leaves an empty database with the mapped
            // schema.
            using (var context = GetDataContext(new SqlCeConnection(_connectionString)))
            {
                Log.Info("Creating clean DB");
                context.Connection.Close();
                context.DeleteDatabase();
                context.CreateDatabase();
            }
        }

        private void CheckStorageFolder()
        {
            // CreateDirectory does nothing for folders that already exist, so these calls can run
            // on every start.
            Directory.CreateDirectory(RootFolderName);
            Directory.CreateDirectory(StorageFolderPath);

            // The database is rebuilt only when its file is absent. An existing file is kept and
            // is migrated when a context opens it.
            if (!File.Exists(DatabaseFileFullPath))
            {
                RecreateDatabaseAndTryRestoreDatabaseData();
            }
        }

        private void PrepareEnvironment()
        {
            DatabaseFileFullPath = Path.Combine(StorageFolderPath, DbFileName);
            Log.InfoFormat("Path to db: {0}", DatabaseFileFullPath);
            _connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
            Log.InfoFormat("Connection string: {0}", _connectionString);
            Log.Info("Check and open db..");
            CheckStorageFolder();
            Log.Info("Db opened");
        }
        #endregion

        /// <summary>
        /// Upserts by order id. A new row starts with IsSecondSend false and a waiting response
        /// text. An existing row only has its close time, first-send flag, follow-up flag and, when
        /// given, message refreshed; a flag already set is never cleared.
        /// </summary>
        internal void AddClientToDB(IClient client, IOrder order,string messageText, bool IsFirstSend = false, bool needSendSecondSms = false)
        {
            // The lookup and the insert or update each run in their own context. The entity found
            // here is detached and only carries values into Update, which re-reads the row by
            // order id.
            ClientEntity dbClient = TryGetClientForOrder(order.Id);
            OrderHelper.GetClientInfo(client, order, out var clientId, out var phone, out var firstName, out var lastName, out var email);

            if (dbClient is null)
            {
                var newClient = new ClientEntity()
                {
                    Id = Guid.NewGuid(),
                    ClientId = clientId,
                    CreatedAt = order.OpenTime,
                    ClosedAtt = order.CloseTime,
                    Message = messageText,
                    Phone = phone,
                    OrderId = order.Id,
                    IsSecondSend = false,
                    IsFirstSend = IsFirstSend,
                    Response = "Waiting for shipment messages",
                    ResponseStatus = CALVAVEX.Enums.ResponseStatus.OK,
                    FirstName = firstName,
                    LastName = lastName,
                    Email = email,
                    OrderTypeName = order?.OrderType?.Name ?? string.Empty,
                    NeedSendSecondMessage = needSendSecondSms

                };

                dbClient = newClient;
                Insert(dbClient);
            }       
            else 
            {
                dbClient.ClosedAtt = order.CloseTime;
                dbClient.IsFirstSend = dbClient.IsFirstSend == true ? dbClient.IsFirstSend : IsFirstSend;
                // The follow-up flag is an OR: stored false with passed true gives true, and
                // stored true with passed false stays true.
                dbClient.NeedSendSecondMessage = dbClient.NeedSendSecondMessage || needSendSecondSms;
                dbClient.Message = string.IsNullOrEmpty(messageText) ? dbClient.Message : messageText;

                Update(dbClient);
            }
        }

        /// <summary>
        /// Each write opens a fresh context, which commits through SubmitChanges inside
        /// DataContext.
        /// </summary>
        private void Insert(ClientEntity clientEntity)
        {
            using (var context = GetDataContext())
            {
                context.Insert(clientEntity);
            }
        }

        /// <summary>
        /// The stored row is matched by OrderId, not by Id; if that order has no row, nothing is
        /// written.
        /// </summary>
        internal void Update(ClientEntity clientEntity)
        {
            using (var context = GetDataContext())
            {
                context.Update(clientEntity);
            }
        }

        internal IEnumerable<ClientEntity> TryGetAllClientForSendingMessages()
        {
            using (var context = GetDataContext())
            {
                // The list is already materialized by the context, so it stays usable after the
                // using block disposes the context.
                return context.TryGetAllClientForSendingMessages();
            }
        }
        
        internal ClientEntity TryGetClientForOrder(Guid orderId)
        {
            using (var context = GetDataContext())
            {
                // Returns null when the order has no row yet.
                return context.TryGetClientForOrder(orderId);
            }
        }

        internal bool IsFirstMessageSend(Guid orderId)
        {
            using (var context = GetDataContext())
            {
                // Reads the stored first-send flag for the order; also false when the order has no
                // row.
                return context.IsFirstMessageSend(orderId);
            }
        }
    }
}
