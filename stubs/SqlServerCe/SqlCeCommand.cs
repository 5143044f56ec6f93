// Stand-in for Microsoft SQL Server Compact's command (see SqlCeConnection.cs): runs on SQLite.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get => _inner.CommandTimeout; set => _inner.CommandTimeout = value; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbParameterCollection DbParameterCollection => _inner.Parameters;

        protected override DbConnection DbConnection
        {
            get => _connection;
            set
            {
                _connection = (SqlCeConnection)value;
                _inner.Connection = _connection?.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get => _transaction;
            set
            {
                _transaction = (SqlCeTransaction)value;
                _inner.Transaction = _transaction?.Inner;
            }
        }

        public override void Cancel() => _inner.Cancel();
        public override void Prepare() => _inner.Prepare();
        /// <summary>
        /// Parameters created here are SqliteParameter objects, whereas SQL Server Compact's
        /// CreateParameter returns a SqlCeParameter.
        /// </summary>
        protected override DbParameter CreateDbParameter() => new SqliteParameter();

        public override int ExecuteNonQuery()
        {
            _inner.CommandText = ToSqlite(CommandText);
            return _inner.ExecuteNonQuery();
        }

        /// <summary>COUNT(*) comes back as an int, as in SQL CE.</summary>
        public override object ExecuteScalar()
        {
            _inner.CommandText = ToSqlite(CommandText);
            var result = _inner.ExecuteScalar();
            // Only a command whose text starts with SELECT COUNT( has SQLite's long narrowed to
            // int. A COUNT anywhere else still comes back as a long, unlike SQL CE, which types
            // COUNT as int.
            return result is long count && Regex.IsMatch(CommandText, @"^\s*SELECT\s+COUNT\(", RegexOptions.IgnoreCase) ? (object)(int)count : result;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            _inner.CommandText = ToSqlite(CommandText);
            return new SqlCeDataReader(_inner.ExecuteReader(behavior));
        }

        /// <summary>
        /// Rewrites the SQL CE forms that SQLite lacks: SELECT TOP (n) becomes LIMIT n, and the
        /// INFORMATION_SCHEMA.COLUMNS lookup reads pragma_table_info. ALTER TABLE ... ADD COLUMN,
        /// which SQLite takes and SQL CE does not, fails as it would in SQL CE.
        /// </summary>
        internal static string ToSqlite(string sql)
        {
            if (Regex.IsMatch(sql, @"^\s*ALTER\s+TABLE\s+\S+\s+ADD\s+COLUMN\b", RegexOptions.IgnoreCase))
            {
                throw new InvalidOperationException("SQL CE parse error: ALTER TABLE ... ADD takes a column definition without COLUMN: " + sql);
            }
            var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(\s*(\d+)\s*\)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (top.Success)
            {
                sql = "SELECT" + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value;
            }
            return Regex.Replace(sql,
                @"FROM\s+INFORMATION_SCHEMA\.COLUMNS\s+WHERE\s+TABLE_NAME\s*=\s*(@\w+)\s+AND\s+COLUMN_NAME\s*=",
                "FROM pragma_table_info($1) WHERE name =", RegexOptions.IgnoreCase);
        }
    }
}
