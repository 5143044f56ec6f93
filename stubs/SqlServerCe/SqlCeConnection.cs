// Stand-in for Microsoft SQL Server Compact (System.Data.SqlServerCe), which is Windows-only native code.
// It hands every call on to SQLite through Mono.Data.Sqlite and rewrites only the SQL forms SQLite lacks.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string _connectionString;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner { get; private set; }

        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value;
                // Only the Data Source value reaches the SQLite connection string. Any other key,
                // such as a password, is dropped here, whereas SQL Server Compact applies it.
                Inner = new SqliteConnection("Data Source=" + GetDataSource(value));
            }
        }

        /// <summary>The file named by "Data Source" in a SQL CE connection string.</summary>
        internal static string GetDataSource(string connectionString)
        {
            var match = Regex.Match(connectionString ?? "", @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
            return match.Groups[1].Value.Trim().Trim('\'', '"');
        }

        public override string Database => string.Empty;
        public override string DataSource => GetDataSource(_connectionString);
        public override string ServerVersion => "4.0.0.0";
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        /// <summary>
        /// The requested isolation level is ignored and SQLite's default transaction is begun,
        /// unlike SQL Server Compact, which honours the level passed.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => new SqlCeTransaction(this, Inner.BeginTransaction());
        protected override DbCommand CreateDbCommand() => new SqlCeCommand(null, this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection _connection;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; }
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        protected override DbConnection DbConnection => _connection;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase() => SqliteConnection.CreateFile(SqlCeConnection.GetDataSource(_connectionString));

        public void Dispose()
        {
        }
    }

    public static class SqlCeParameterExtensions
    {
        public static DbParameter AddWithValue(this DbParameterCollection parameters, string parameterName, object value)
        {
            var parameter = new SqliteParameter(parameterName, value);
            parameters.Add(parameter);
            return parameter;
        }
    }
}
