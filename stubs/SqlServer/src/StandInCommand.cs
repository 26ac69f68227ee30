// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the command. SQL written by
// the stand-in itself (queries, saves, migrations) starts with a marker and runs as it is; any other
// text is SQL Server's dialect (raw SQL the code gives to EF) and is translated before it runs.
using System;
using System.Data;
using System.Data.Common;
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

        protected override DbParameter CreateDbParameter() => new NpgsqlParameter();

        public override void Cancel() => _inner.Cancel();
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

        public override int ExecuteNonQuery()
        {
            PrepareInner();
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            PrepareInner();
            var value = _inner.ExecuteScalar();
            if (ResultTypes != null && ResultTypes.Length > 0) value = StandInDataReader.ConvertTo(value, ResultTypes[0]);
            return value;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            PrepareInner();
            return new StandInDataReader(_inner.ExecuteReader(behavior), ResultTypes);
        }

        public override async Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
        {
            PrepareInner();
            return await _inner.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        public override async Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            PrepareInner();
            var value = await _inner.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
            if (ResultTypes != null && ResultTypes.Length > 0) value = StandInDataReader.ConvertTo(value, ResultTypes[0]);
            return value;
        }

        protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            PrepareInner();
            var reader = await _inner.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false);
            return new StandInDataReader(reader, ResultTypes);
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
