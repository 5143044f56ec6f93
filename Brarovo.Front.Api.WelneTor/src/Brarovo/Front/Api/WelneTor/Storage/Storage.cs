/*
 * Owns the SQL Server Compact database file for the plugin and opens a fresh DataContext for each
 * call, disposing it before returning. The constructor builds the connection string, creates the
 * storage folder and creates the database when the file is missing, so every later call finds a
 * database in place. The file path is the host's data storage directory, then a folder named after
 * this assembly, then ObdetraDeliveryStorage.sdf.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;

namespace Brarovo.Front.Api.WelneTor.Storage
{
    internal class Storage
    {
        /// <summary>
        /// Taken once from PluginContext when the type is first used.
        /// </summary>
        private static readonly ILog Log = PluginContext.Log;
        
        /// <summary>
        /// The file path is inserted at {0}; the lock timeout is 300000 ms, that is five minutes of
        /// waiting on a locked row, and the flush interval is one second.
        /// </summary>
        private const string ConnectionStringFormat = "Persist Security Info = False; Data Source = {0}; File Mode = 'Read Write'; SSCE:Default Lock Timeout=300000; Flush interval = 1";
        private const string DbExtension = ".sdf";

        private string connectionString = string.Empty;

        private static string DbName => "ObdetraDeliveryStorage";

        private string DbFileName => DbName + DbExtension;

        private static string RootFolderName => PluginContext.Integration.GetDataStorageDirectoryPath();

        /// <summary>
        /// Uses the assembly name, so the folder follows any rename of the assembly.
        /// </summary>
        private string SubFolderName => GetType().Assembly.GetName().Name;

        private string StorageFolderPath => Path.Combine(RootFolderName, SubFolderName);

        private string DatabaseFileFullPath => Path.Combine(StorageFolderPath, DbFileName);

        /// <summary>
        /// Preparation runs here, so creating a Storage can throw if the folder or the database
        /// cannot be made.
        /// </summary>
        public Storage()
        {
            PrepareEnvironment();
        }
        
        #region Orders
        internal OrderEntity TryGetOrderByNum(int orderNum)
        {
            using (var db = GetDataContext())
            {
                return db.TryGetOrderByNum(orderNum);
            }
        }
        
        internal OrderEntity TryGetOrderById(Guid orderId)
        {
            using (var db = GetDataContext())
            {
                return db.TryGetOrderById(orderId);
            }
        }
        
        /// <summary>
        /// The context returns a loaded list, so the result is still usable after the using block
        /// disposes the context.
        /// </summary>
        internal IEnumerable<OrderEntity> TryGetOrdersById(IEnumerable<Guid> orderIds)
        {
            using (var db = GetDataContext())
            {
                return db.TryGetOrdersById(orderIds);
            }
        }

        internal void Insert(OrderEntity orderEntity)
        {
            using (var db = GetDataContext())
            {
                db.Insert(orderEntity);
            }
        }
        
        internal void InsertOrUpdate(OrderEntity orderEntity)
        {
            using (var db = GetDataContext())
            {
                db.InsertOrUpdate(orderEntity);
            }
        }

        internal IEnumerable<ExternalOrderEntity> TryGetExternalOrdersByOrderIds(IEnumerable<Guid> orderIds)
        {
            using (var db = GetDataContext())
            {
                return db.TryGetExternalOrdersByOrderIds(orderIds);
            }
        }
        
        internal ExternalOrderEntity TryGetExternalOrderByOrderId(Guid orderId)
        {
            using (var db = GetDataContext())
            {
                return db.TryGetExternalOrderByOrderId(orderId);
            }
        }
        
        internal IEnumerable<ExternalOrderEntity> TryGetOrdersToCheckStatus()
        {
            using (var db = GetDataContext())
            {
                return db.TryGetOrdersToCheckStatus();
            }
        }
        
        internal void Insert(ExternalOrderEntity externalOrder)
        {
            using (var db = GetDataContext())
            {
                db.Insert(externalOrder);
            }
        }
        
        internal void InsertOrUpdate(ExternalOrderEntity externalOrder)
        {
            using (var db = GetDataContext())
            {
                db.InsertOrUpdate(externalOrder);
            }
        }
        #endregion

        private void PrepareEnvironment()
        {
            Log.InfoFormat("Path to db: {0}", DatabaseFileFullPath);
            // Must be set before CheckStorageFolder, which opens a context with this string.
            connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
            Log.InfoFormat("Connection string: {0}", connectionString);

            Log.Info("Check and open db..");
            CheckStorageFolder();
            Log.Info("Db opened");
        }
        
        private DataContext GetDataContext()
        {
            var connection = new SqlCeConnection(connectionString);
            return new DataContext(connection);
        }

        /// <summary>
        /// Used only during database creation, where the connection is passed in explicitly.
        /// </summary>
        private DataContext GetDataContext(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return new DataContext(connection);
        }

        private void CheckStorageFolder()
        {
            // CreateDirectory does nothing when the folder already exists, so this is safe to run
            // on every start.
            Directory.CreateDirectory(StorageFolderPath);

            // Only a missing file triggers creation; an existing file is used as it is.
            if (!File.Exists(DatabaseFileFullPath))
            {
                RecreateDatabaseAndTryRestoreDatabaseData();
            }
        }
        
        /// <summary>
        /// Recreate database and try restore database data
        /// </summary>
        private void RecreateDatabaseAndTryRestoreDatabaseData()
        {
            Log.Info($"Started restoring DB");

            using (var db = GetDataContext(new SqlCeConnection(connectionString)))
            {
                Log.Info($"Creating clean DB");
                
                // The connection is closed first so that DeleteDatabase and CreateDatabase can
                // work on the file; the result is a new, empty database.
                db.Connection.Close();
                db.DeleteDatabase();
                db.CreateDatabase();
            }
        }
    }
}
