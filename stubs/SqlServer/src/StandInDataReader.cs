// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the data reader. It reads the
// whole result at once, so the connection is free again at once, as with SQL Server's
// MultipleActiveResultSets (lazy loading while a query is being read), and it hands EF the CLR types
// its model expects where PostgreSQL has no such type (tinyint is stored as smallint, and so on).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace SqlServerStandIn
{
    public class StandInDataReader : DbDataReader
    {
        sealed class Result
        {
            public string[] Names;
            public Type[] FieldTypes;
            public string[] DataTypeNames;
            public List<object[]> Rows = new List<object[]>();
        }

        readonly List<Result> _results = new List<Result>();
        readonly int _recordsAffected;
        readonly Action _onClose;
        int _result;
        int _row = -1;
        bool _closed;

        internal StandInDataReader(DbDataReader inner, Type[] types, Action onClose = null)
        {
            _onClose = onClose;
            using (inner)
            {
                bool first = true;
                do
                {
                    var r = new Result();
                    int n = inner.FieldCount;
                    r.Names = new string[n];
                    r.FieldTypes = new Type[n];
                    r.DataTypeNames = new string[n];
                    for (int i = 0; i < n; i++)
                    {
                        r.Names[i] = inner.GetName(i);
                        var expected = first && types != null && i < types.Length ? types[i] : null;
                        r.FieldTypes[i] = expected ?? inner.GetFieldType(i);
                        r.DataTypeNames[i] = inner.GetDataTypeName(i);
                    }
                    while (inner.Read())
                    {
                        var row = new object[n];
                        for (int i = 0; i < n; i++)
                        {
                            var value = inner.IsDBNull(i) ? DBNull.Value : inner.GetValue(i);
                            row[i] = first && types != null && i < types.Length ? ConvertTo(value, types[i]) : value;
                        }
                        r.Rows.Add(row);
                    }
                    if (n > 0 || first) _results.Add(r);
                    first = false;
                } while (inner.NextResult());
                inner.Close();
                _recordsAffected = inner.RecordsAffected;
            }
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull || type == null) return value;
            if (value.GetType() == type) return value;
            if (type == typeof(Guid)) return value is string s ? Guid.Parse(s) : value;
            if (type == typeof(DateTimeOffset)) return value is DateTime dt ? new DateTimeOffset(dt) : value;
            if (type == typeof(DateTime) && value is DateTimeOffset dto) return dto.DateTime;
            if (type == typeof(TimeSpan) || type == typeof(byte[])) return value;
            if (value is IConvertible) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        Result Current => _results[_result];

        object[] Row
        {
            get
            {
                if (_row < 0 || _row >= Current.Rows.Count) throw new InvalidOperationException("No row is available.");
                return Current.Rows[_row];
            }
        }

        public override object GetValue(int ordinal) => Row[ordinal];

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            Array.Copy(Row, values, n);
            return n;
        }

        public override Type GetFieldType(int ordinal) => Current.FieldTypes[ordinal];

        /// <summary>
        /// The typed getters convert the stored value to the asked type, so GetInt32 on a smallint
        /// column gives an int here, where SqlDataReader throws InvalidCastException unless the
        /// column's type matches.
        /// </summary>
        T Get<T>(int ordinal)
        {
            var value = Row[ordinal];
            if (value is DBNull) throw new InvalidCastException("Column " + ordinal + " is null.");
            return (T)ConvertTo(value, typeof(T));
        }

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

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var data = (byte[])Row[ordinal];
            if (buffer == null) return data.Length;
            int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var data = Convert.ToString(Row[ordinal], CultureInfo.InvariantCulture);
            if (buffer == null) return data.Length;
            int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            data.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        /// <summary>
        /// Type names are PostgreSQL's, as Npgsql gave them (integer rather than int, for example),
        /// not SQL Server's names as SqlDataReader reports them.
        /// </summary>
        public override string GetDataTypeName(int ordinal) => Current.DataTypeNames[ordinal];
        public override string GetName(int ordinal) => Current.Names[ordinal];

        public override int GetOrdinal(string name)
        {
            var names = Current.Names;
            for (int i = 0; i < names.Length; i++) if (names[i] == name) return i;
            for (int i = 0; i < names.Length; i++) if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException("The result has no column " + name);
        }

        public override bool IsDBNull(int ordinal) => Row[ordinal] is DBNull;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int FieldCount => _results.Count > 0 ? Current.Names.Length : 0;
        public override bool HasRows => _results.Count > 0 && Current.Rows.Count > 0;
        public override bool IsClosed => _closed;
        public override int RecordsAffected => _recordsAffected;
        public override int Depth => 0;

        public override bool Read()
        {
            // Once closed, Read and NextResult return false here, whereas SqlDataReader throws
            // InvalidOperationException; the value getters also keep working on the buffered rows
            // after Close.
            if (_closed || _results.Count == 0) return false;
            if (_row < Current.Rows.Count) _row++;
            return _row < Current.Rows.Count;
        }

        public override bool NextResult()
        {
            if (_closed || _result + 1 >= _results.Count) return false;
            _result++;
            _row = -1;
            return true;
        }

        /// <summary>
        /// The schema table has only six columns, with ColumnSize always -1 and AllowDBNull always
        /// true, whereas SqlDataReader fills many more columns (keys, precision, scale and others)
        /// with the real values.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            var table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("ColumnSize", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            table.Columns.Add("DataTypeName", typeof(string));
            table.Columns.Add("AllowDBNull", typeof(bool));
            for (int i = 0; i < FieldCount; i++) table.Rows.Add(GetName(i), i, -1, GetFieldType(i), GetDataTypeName(i), true);
            return table;
        }

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override void Close()
        {
            if (_closed) return;
            _closed = true;
            _onClose?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
