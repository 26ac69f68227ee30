// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the data reader. It hands EF
// the CLR types its model expects where PostgreSQL has no such type (tinyint is stored as smallint,
// count is bigint, and so on).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace SqlServerStandIn
{
    public class StandInDataReader : DbDataReader
    {
        readonly DbDataReader _inner;
        readonly Type[] _types;

        internal StandInDataReader(DbDataReader inner, Type[] types)
        {
            _inner = inner;
            _types = types;
        }

        Type Expected(int ordinal) => _types != null && ordinal < _types.Length ? _types[ordinal] : null;

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull || type == null) return value;
            if (value.GetType() == type) return value;
            if (type == typeof(Guid)) return value is string s ? Guid.Parse(s) : value;
            if (type == typeof(DateTimeOffset)) return value is DateTime dt ? new DateTimeOffset(dt) : value;
            if (type == typeof(DateTime) && value is DateTimeOffset dto) return dto.DateTime;
            if (type == typeof(TimeSpan)) return value;
            if (type == typeof(byte[])) return value;
            if (value is IConvertible) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        public override object GetValue(int ordinal) => ConvertTo(_inner.GetValue(ordinal), Expected(ordinal));

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override Type GetFieldType(int ordinal) => Expected(ordinal) ?? _inner.GetFieldType(ordinal);

        T Get<T>(int ordinal) => (T)ConvertTo(_inner.GetValue(ordinal), typeof(T));

        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<char>(ordinal);
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _inner.GetDataTypeName(ordinal);
        public override string GetName(int ordinal) => _inner.GetName(ordinal);
        public override int GetOrdinal(string name) => _inner.GetOrdinal(name);
        public override bool IsDBNull(int ordinal) => _inner.IsDBNull(ordinal);
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int FieldCount => _inner.FieldCount;
        public override bool HasRows => _inner.HasRows;
        public override bool IsClosed => _inner.IsClosed;
        public override int RecordsAffected => _inner.RecordsAffected;
        public override int Depth => _inner.Depth;
        public override bool Read() => _inner.Read();
        public override bool NextResult() => _inner.NextResult();
        public override System.Threading.Tasks.Task<bool> ReadAsync(System.Threading.CancellationToken cancellationToken) => _inner.ReadAsync(cancellationToken);
        public override System.Threading.Tasks.Task<bool> NextResultAsync(System.Threading.CancellationToken cancellationToken) => _inner.NextResultAsync(cancellationToken);
        public override DataTable GetSchemaTable() => _inner.GetSchemaTable();
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override void Close() => _inner.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
