/*
 * Wraps a LINQ to SQL context over a SQL Server Compact connection and exposes lookups and writes
 * for the Orders and ExternalOrders tables. Every query or write runs through
 * ExecuteDatabaseOperation, which logs any exception and rethrows it unchanged. Queries that
 * return collections call ToList, so the rows are loaded before the caller disposes the context.
 * The InsertOrUpdate methods first look the row up through the same context, so an existing row is
 * the tracked instance that SubmitChanges writes back.
 */
using System;
using System.Linq;
using Brarovo.Front.Api.WelneTor.Helpers;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq;
using System.Data.SqlServerCe;

namespace Brarovo.Front.Api.WelneTor.Storage
{
    internal sealed class DataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// Both tables come from GetTable on each access; they stay private so callers go through
        /// the methods below.
        /// </summary>
        private Table<OrderEntity> Orders => GetTable<OrderEntity>();
        private Table<ExternalOrderEntity> ExternalOrders => GetTable<ExternalOrderEntity>();
        
        /// <summary>
        /// Read from PluginContext on every access rather than cached.
        /// </summary>
        private static ILog Log => PluginContext.Log;

        public DataContext(SqlCeConnection fileOrServerOrConnection) : base(fileOrServerOrConnection)
        {
        }
        
        /// <summary>
        /// FirstOrDefault runs the query at once and returns null when no order has that number;
        /// with duplicate numbers the first matching row is returned.
        /// </summary>
        internal OrderEntity TryGetOrderByNum(int orderNum)
        {
            return ExecuteDatabaseOperation(() => Orders.FirstOrDefault(item => item.Number == orderNum));
        }
        
        internal OrderEntity TryGetOrderById(Guid orderId)
        {
            return ExecuteDatabaseOperation(() => Orders.FirstOrDefault(item => item.OrderId == orderId));
        }
        
        /// <summary>
        /// The Contains call on the id list is translated into the SQL filter, and ToList loads the
        /// rows before the context can be disposed.
        /// </summary>
        internal IEnumerable<OrderEntity> TryGetOrdersById(IEnumerable<Guid> orderIds)
        {   
            PluginContext.Log.Info($"Function TryGetOrdersById :: start");
            
            var result = ExecuteDatabaseOperation(() =>
                 Orders.Where(x => orderIds.Contains(x.OrderId)).ToList()
                );
            
            // The count is taken on the materialized list, so no second query is run.
            PluginContext.Log.Info($"Function TryGetOrdersById :: end. {result.Count()} payments selected");
            return result;
        }
        
        internal void Insert(OrderEntity orderEntity)
        {
            ExecuteDatabaseOperation(() =>
            {
                Orders.InsertOnSubmit(orderEntity);
                SubmitChanges();
            });
        }
        
        /// <summary>
        /// The lookup and the write share one context, so a row found here is tracked and a change
        /// made to it is saved by the single SubmitChanges below.
        /// </summary>
        internal void InsertOrUpdate(OrderEntity orderEntity)
        {
            ExecuteDatabaseOperation(() =>
            {
                // This lookup has its own ExecuteDatabaseOperation wrapper, so an error here is
                // logged by both wrappers before it propagates.
                var existInStorage = TryGetOrderById(orderEntity.OrderId);
                if (existInStorage == null)
                {
                    Orders.InsertOnSubmit(orderEntity);
                }
                else
                {
                    // CopyTo is called with the tracked row as its target, so only what it sets on
                    // that row reaches the database; the incoming object is not attached.
                    orderEntity.CopyTo(existInStorage);
                }

                SubmitChanges();
            });
        }
        
        internal ExternalOrderEntity TryGetExternalOrderByOrderId(Guid orderId)
        {
            return ExecuteDatabaseOperation(() => ExternalOrders.FirstOrDefault(item => item.OrderId == orderId));
        }
        
        internal IEnumerable<ExternalOrderEntity> TryGetExternalOrdersByOrderIds(IEnumerable<Guid> orderIds)
        {
            PluginContext.Log.Info($"Function TryGetExternalOrdersByOrderIds :: start");
            
            var result = ExecuteDatabaseOperation(() =>
                ExternalOrders.Where(x => orderIds.Contains(x.OrderId)).ToList()
            );
            
            PluginContext.Log.Info($"Function TryGetExternalOrdersByOrderIds :: end. {result.Count()} payments selected");
            
            return result;
        }
        
        /// <summary>
        /// Selects rows whose status code is set and is not 1: for codes null, 1 and 3, only the
        /// row with 3 is returned.
        /// </summary>
        internal IEnumerable<ExternalOrderEntity> TryGetOrdersToCheckStatus()
        {
            return ExecuteDatabaseOperation(() =>
                ExternalOrders.Where(item => item.OrderStatusCode.HasValue && item.OrderStatusCode.Value != 1).ToList());
        }
        
        internal void Insert(ExternalOrderEntity externalOrder)
        {
            ExecuteDatabaseOperation(() =>
            {
                ExternalOrders.InsertOnSubmit(externalOrder);
                SubmitChanges();
            });
        }
        
        internal void InsertOrUpdate(ExternalOrderEntity externalOrder)
        {
            ExecuteDatabaseOperation(() =>
            {
                var existInStorage = TryGetExternalOrderByOrderId(externalOrder.OrderId);
                if (existInStorage == null)
                {
                    ExternalOrders.InsertOnSubmit(externalOrder);
                }
                else
                {
                    externalOrder.CopyTo(existInStorage);
                }

                SubmitChanges();
            });
        }

        /// <summary>
        /// Rethrowing with throw keeps the original stack trace; the wrapper only adds a log entry.
        /// </summary>
        private static void ExecuteDatabaseOperation(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log.Error("Database operation failed.", e);
                throw;
            }
        }

        /// <summary>
        /// Same as the Action overload, but passes the query result back to the caller.
        /// </summary>
        private static T ExecuteDatabaseOperation<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                Log.Error("Database operation failed.", e);
                throw;
            }
        }
    }
}
