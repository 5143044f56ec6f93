/*
 * LINQ to SQL context over a SQL Server Compact connection that keeps one ClientEntity row per
 * order for the messaging flow. Construction runs Initialize, which creates the database when none
 * exists and otherwise applies in-place column migrations, so every new context repeats these
 * schema checks. Public operations run through ExecuteDatabaseOperation. Queries materialize with
 * ToList or FirstOrDefault inside it, so results survive the caller disposing the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlServerCe;
using System.Linq;
using Brarovo.Front.Api.JalnoFen.Properties;
using ILogger = Brarovo.Front.Api.ILog;

namespace Brarovo.Front.Api.JalnoFen.Storage
{
    internal sealed class DataContext : System.Data.Linq.DataContext
    {
        #region Конструкторы
        public DataContext(SqlCeConnection fileOrServerOrConnection)
            : base(fileOrServerOrConnection)
        {
            Initialize();
        }
        #endregion

        #region Поля и свойства
        private static ILogger Log => PluginContext.Log;
        private Table<ClientEntity> Clients => GetTable<ClientEntity>();
        #endregion
        
        #region Private members
        /// <summary>
        /// The original exception is only logged. Callers receive a plain Exception carrying the
        /// resource message, so the original type and details do not reach them.
        /// </summary>
        private static void ExecuteDatabaseOperation(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                Log.Error("Database operation failed.", e);
                throw new Exception(Resources.Database_operation_failed);
            }
        }
        
        private static T ExecuteDatabaseOperation<T>(Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                Log.Error("Database operation failed.", e);
                throw new Exception(Resources.Database_operation_failed);
            }
        }
        #endregion
        
        #region Публичные методы
        public IEnumerable<ClientEntity> TryGetAllClientForSendingMessages()
        {
            // Picks rows still waiting for the follow-up message: second send not done, a
            // follow-up requested and a close time recorded. ToList runs the query now, before the
            // context is disposed.
            return ExecuteDatabaseOperation(() => Clients.Where(c => c.IsSecondSend == false && c.NeedSendSecondMessage == true && c.ClosedAtt != null)
                .ToList());
        }

        public IEnumerable<ClientEntity> TryGetAllClient()
        {
            return ExecuteDatabaseOperation(() => Clients.ToList());
        }

        public ClientEntity TryGetClientForOrder(Guid clientOrderId)
        {
            // Returns null when no row has this order id; when several match, the first one found
            // is returned.
            return ExecuteDatabaseOperation(() => Clients.FirstOrDefault(c => c.OrderId == clientOrderId));
        }

        public void Update(ClientEntity client)
        {
            ExecuteDatabaseOperation(() =>
            {
                // The tracked row is re-read by order id in this context, so the passed entity
                // only supplies values. Because this call is nested in the outer wrapper, a
                // failure here is wrapped twice with the same message.
                var dbClient = TryGetClientForOrder(client.OrderId);
                // When the order has no row, nothing is written; Update never inserts.
                if (dbClient is null)
                    return;
                dbClient.CreatedAt = client.CreatedAt;          
                dbClient.ClosedAtt = client.ClosedAtt;
                dbClient.Message = client.Message;              
                dbClient.Phone = client.Phone;                  
                dbClient.IsSecondSend = client.IsSecondSend;    
                dbClient.Response = client.Response; 
                dbClient.OrderId = client.OrderId;             
                dbClient.ClientId = client.ClientId;           
                dbClient.ResponseStatus = client.ResponseStatus;
                dbClient.Email = client.Email;
                dbClient.FirstName = client.FirstName;
                dbClient.LastName = client.LastName;
                dbClient.NeedSendSecondMessage = client.NeedSendSecondMessage;
                
                // IsFirstSend can only go from false to true here; a stored true is kept even if
                // the passed entity has false. Id and OrderTypeName are not copied and keep their
                // stored values.
                if (!dbClient.IsFirstSend)
                {
                    dbClient.IsFirstSend = client.IsFirstSend;
                }

                SubmitChanges();
            });
        }

        public void Insert(ClientEntity client)
        {
            ExecuteDatabaseOperation(() =>
            {
                Clients.InsertOnSubmit(client);
                SubmitChanges();
            });
        }

        internal bool IsFirstMessageSend(Guid orderId)
        {
            // True when any row for the order already has its first message marked as sent.
            return ExecuteDatabaseOperation(() => Clients.Where(x => x.OrderId == orderId && x.IsFirstSend == true).Any());
        }
        #endregion

        void Initialize()
        {
            // A new database is created from the entity mapping, so the migrations below run only
            // against an existing file.
            if (!(DatabaseExists()))
            {
                CreateDatabase();
                Log.Info("Database created");
            }
            else
            {
                CheckAndMigrateDatabase();
            }
            SubmitChanges();
        }
        
        private void CheckAndMigrateDatabase()
        {
            // Проверяем наличие столбца "IsFirstSend" и добавляем его, если он отсутствует
            if (!ColumnExists("Client", "IsFirstSend"))
            {
                // Older databases without this column get it with a default of 1.
                AddColumn("Client", "IsFirstSend", "BIT", "1");
                Log.Info("Column 'IsFirstSend' added to 'Client' table");
            }

            // Переименовываем столбец "IsSend" в "IsSecondSend", если необходимо
            if (ColumnExists("Client", "IsSend") && !ColumnExists("Client", "IsSecondSend"))
            {
                // With both checks in place the rename runs at most once. A database that already
                // has IsSecondSend is left as it is, even if IsSend also exists.
                RenameColumn("Client", "IsSend", "IsSecondSend", "BIT", "0");
                Log.Info("Column 'IsSend' renamed to 'IsSecondSend' in 'Client' table");
            }
            
            if (ColumnExists("Client", "ClosedAt") && !ColumnExists("Client", "ClosedAtt"))
            {
                // The new column defaults to NULL and takes the copied ClosedAt values. Rows that
                // had no close time stay null and are not picked for follow-ups.
                RenameColumn("Client", "ClosedAt", "ClosedAtt", "DATETIME", "NULL");
                Log.Info("Column 'ClosedAt' renamed to 'ClosedAtt' in 'Client' table, and this Colum can be null");
            }
        }
        
        // Метод для переименования столбца
        private void RenameColumn(string tableName, string oldColumnName, string newColumnName, string columnType, string defaultValue)
        {
            var conn = (SqlCeConnection)Connection;
            // Each helper opens and closes the context's own connection. Open throws if the
            // connection is already open, so each helper must close it before returning.
            conn.Open();
            
            // 1. Добавляем новый столбец с новым именем
            string addNewColumnSql = $"ALTER TABLE {tableName} ADD {newColumnName} {columnType} DEFAULT {defaultValue}";
            new SqlCeCommand(addNewColumnSql, conn).ExecuteNonQuery();

            // 2. Копируем данные из старого столбца в новый
            string copyDataSql = $"UPDATE {tableName} SET {newColumnName} = {oldColumnName}";
            // The copy runs before the drop, so existing values move to the new column before the
            // old one is removed.
            new SqlCeCommand(copyDataSql, conn).ExecuteNonQuery();

            // 3. Удаляем старый столбец
            string dropOldColumnSql = $"ALTER TABLE {tableName} DROP COLUMN {oldColumnName}";
            new SqlCeCommand(dropOldColumnSql, conn).ExecuteNonQuery();

            conn.Close();
        }
        
        // Метод для проверки наличия столбца в таблице
        private bool ColumnExists(string tableName, string columnName)
        {
            var conn = (SqlCeConnection)Connection;
            conn.Open();

            string checkColumnSql = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @tableName AND COLUMN_NAME = @columnName";
            var checkColumnCommand = new SqlCeCommand(checkColumnSql, conn);
            checkColumnCommand.Parameters.AddWithValue("@tableName", tableName);
            checkColumnCommand.Parameters.AddWithValue("@columnName", columnName);
            // COUNT(*) comes back as an int; any count above zero means the column exists.
            int count = (int)checkColumnCommand.ExecuteScalar();

            conn.Close();
            return count > 0;
        }
        
        // Метод для добавления столбца в таблицу
        private void AddColumn(string tableName, string columnName, string columnType, string defaultValue)
        {
            var conn = (SqlCeConnection)Connection;
            conn.Open();

            // Table, column, type and default are pasted into the SQL text, so they must be valid
            // SQL fragments such as "BIT" and "1".
            string alterTableSql = $"ALTER TABLE {tableName} ADD {columnName} {columnType} DEFAULT {defaultValue}";
            new SqlCeCommand(alterTableSql, conn).ExecuteNonQuery();

            conn.Close();
        }

        /// <summary>
        /// Maps a mapped member's .NET type to a SQL Server Compact type name; bool maps to INT.
        /// Any other type, including nullable ones such as DateTime?, throws NotSupportedException.
        /// </summary>
        private string GetSqlType(System.Data.Linq.Mapping.MetaDataMember dataMember)
        {
            // Используем dataMember.Type для получения типа свойства
            var type = dataMember.Type;

            // Маппинг типов .NET на SQL Server Compact
            if (type == typeof(int) || type == typeof(bool)) return "INT";
            if (type == typeof(Guid)) return "UNIQUEIDENTIFIER";
            if (type == typeof(string)) return "NVARCHAR(255)";
            if (type == typeof(DateTime)) return "DATETIME";

            throw new NotSupportedException($"Type '{type}' is not supported.");
        }
    }
}
