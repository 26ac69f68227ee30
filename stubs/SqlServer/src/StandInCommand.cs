// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the command. SQL written by
// the stand-in itself (queries, saves, migrations) starts with a marker and runs as it is; any other
// text is SQL Server's dialect (raw SQL the code gives to EF) and is translated before it runs. A
// duplicate key comes back as SQL Server's SqlException.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class StandInCommand : DbCommand, ICloneable
    {
        internal const string NativeMarker = "/*pg*/";

        readonly NpgsqlCommand _inner = new NpgsqlCommand();
        StandInConnection _connection;
        StandInTransaction _transaction;
        string _text = "";
        internal Type[] ResultTypes;

        public override string CommandText { get { return _text; } set { _text = value ?? ""; } }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection => _inner.Parameters;

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (StandInConnection)value;
                _inner.Connection = _connection?.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set
            {
                _transaction = (StandInTransaction)value;
                _inner.Transaction = _transaction?.Inner;
            }
        }

        /// <summary>
        /// Parameters made here, and those in the collection behind Parameters, are NpgsqlParameter
        /// objects, whereas SqlCommand creates SqlParameter, so code that casts a parameter to
        /// SqlParameter fails with this stub.
        /// </summary>
        protected override DbParameter CreateDbParameter() => new NpgsqlParameter();

        public override void Cancel() => _inner.Cancel();
        /// <summary>
        /// Prepare does nothing in this stub, while SqlCommand prepares the statement on the server
        /// for later runs.
        /// </summary>
        public override void Prepare() { }

        void PrepareInner()
        {
            _inner.Connection = _connection?.Inner;
            if (_transaction != null && _transaction.Connection != null) _inner.Transaction = _transaction.Inner;
            bool native = _text.StartsWith(NativeMarker, StringComparison.Ordinal);
            _inner.CommandText = native ? _text.Substring(NativeMarker.Length) : TSqlTranslator.Translate(_text);
            foreach (NpgsqlParameter p in _inner.Parameters)
            {
                if (p.Value is byte b) p.Value = (short)b;
                else if (p.Value is sbyte sb) p.Value = (short)sb;
                else if (!native && p.Value is string && (p.DbType == DbType.String || p.DbType == DbType.AnsiString))
                    p.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
        }

        // Inside a transaction each command runs under a savepoint, so that a failing statement
        // leaves the transaction usable, as in SQL Server.
        bool InTransaction => _transaction != null && !_transaction.Inner.IsCompleted;

        T Run<T>(Func<T> execute)
        {
            PrepareInner();
            bool savepoint = InTransaction;
            if (savepoint) _inner.CommandText = "SAVEPOINT __standin;\n" + _inner.CommandText + "\n;\nRELEASE SAVEPOINT __standin";
            try
            {
                return execute();
            }
            catch (PostgresException e)
            {
                if (savepoint)
                    using (var undo = new NpgsqlCommand("ROLLBACK TO SAVEPOINT __standin; RELEASE SAVEPOINT __standin", _connection.Inner, _transaction.Inner))
                        undo.ExecuteNonQuery();
                if (e.SqlState == PostgresErrorCodes.UniqueViolation) throw DuplicateKey(e);
                throw;
            }
        }

        // A duplicate key is reported as SQL Server does: a SqlException numbered 2627 for a primary
        // key or unique constraint, 2601 for a unique index.
        SqlException DuplicateKey(PostgresException e)
        {
            bool constraint;
            using (var check = new NpgsqlCommand("SELECT EXISTS (SELECT 1 FROM pg_constraint c JOIN pg_namespace n ON n.oid = c.connamespace WHERE c.conname = @name AND n.nspname = @schema)",
                _connection.Inner, InTransaction ? _transaction.Inner : null))
            {
                check.Parameters.AddWithValue("name", e.ConstraintName ?? "");
                check.Parameters.AddWithValue("schema", e.SchemaName ?? "");
                constraint = (bool)check.ExecuteScalar();
            }
            var error = typeof(SqlError).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(c => c.GetParameters().Length == 8 && c.GetParameters()[7].ParameterType == typeof(Exception))
                .Invoke(new object[] { constraint ? 2627 : 2601, (byte)1, (byte)14, _connection.DataSource, e.MessageText + " " + e.Detail, "", 1, e });
            var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
            typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(errors, new[] { error });
            return (SqlException)typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(SqlErrorCollection), typeof(string) }, null).Invoke(null, new object[] { errors, _connection.ServerVersion });
        }

        public override int ExecuteNonQuery()
        {
            return Run(() => _inner.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var connection = _connection;
            Action onClose = null;
            if ((behavior & CommandBehavior.CloseConnection) != 0) onClose = () => connection.Close();
            var inner = behavior & ~CommandBehavior.CloseConnection & ~CommandBehavior.SingleRow;
            return Run(() => new StandInDataReader(_inner.ExecuteReader(inner), ResultTypes, onClose));
        }

        /// <summary>
        /// The async methods here make the synchronous call and return a completed task, ignoring
        /// the cancellation token, unlike SqlCommand, which runs asynchronously and can be
        /// cancelled through the token.
        /// </summary>
        public override Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(ExecuteNonQuery());
        }

        public override Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(ExecuteScalar());
        }

        protected override Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            return Task.FromResult(ExecuteDbDataReader(behavior));
        }

        public object Clone()
        {
            var clone = new StandInCommand
            {
                CommandText = _text,
                CommandTimeout = CommandTimeout,
                CommandType = CommandType,
                ResultTypes = ResultTypes
            };
            clone.Connection = _connection;
            clone.Transaction = _transaction;
            foreach (NpgsqlParameter p in _inner.Parameters) clone.Parameters.Add(p.Clone());
            return clone;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
