// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the connection. It takes a
// SQL Server connection string, keeps it as given and connects through Npgsql.
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Transaction = System.Transactions.Transaction;
using Npgsql;

namespace SqlServerStandIn
{
    public class StandInConnection : DbConnection, ICloneable
    {
        string _connectionString = "";
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();

        public StandInConnection()
        {
            Inner.StateChange += (s, e) => OnStateChange(e);
        }

        public StandInConnection(string connectionString) : this()
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? "";
                Inner.ConnectionString = SqlConnectionStringTranslator.Translate(_connectionString);
            }
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        /// <summary>
        /// ServerVersion gives the PostgreSQL server's version as Npgsql reports it, not a SQL
        /// Server version such as SqlConnection gives; StandInCommand passes this string into the
        /// SqlException it builds for a duplicate key.
        /// </summary>
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override int ConnectionTimeout => Inner.ConnectionTimeout;
        protected override DbProviderFactory DbProviderFactory => StandInProviderFactory.Instance;

        public override void Open()
        {
            Inner.Open();
            try { DatabaseSetup.Ensure(Inner); }
            catch { Inner.Close(); throw; }
        }

        public override async Task OpenAsync(CancellationToken cancellationToken)
        {
            await Inner.OpenAsync(cancellationToken).ConfigureAwait(false);
            try { DatabaseSetup.Ensure(Inner); }
            catch { Inner.Close(); throw; }
        }

        public override void Close() => Inner.Close();

        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName.ToLowerInvariant());

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        public override void EnlistTransaction(Transaction transaction) => Inner.EnlistTransaction(transaction);

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        public override DataTable GetSchema() => Inner.GetSchema();
        public override DataTable GetSchema(string collectionName) => Inner.GetSchema(collectionName);
        public override DataTable GetSchema(string collectionName, string[] restrictionValues) => Inner.GetSchema(collectionName, restrictionValues);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }

        public object Clone() => new StandInConnection(_connectionString);
    }

    public class StandInTransaction : DbTransaction
    {
        readonly StandInConnection _connection;
        internal readonly NpgsqlTransaction Inner;

        internal StandInTransaction(StandInConnection connection, NpgsqlTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection => Inner.IsCompleted ? null : _connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
