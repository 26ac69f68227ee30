// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): EF's provider services,
// registered in app.config under <entityFramework><providers> as "SqlServerStandIn". Besides SQL for
// EF's command trees it creates, finds and drops databases (through the "postgres" database), and
// hands EF the migrations SQL generator and the table check.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Sql;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInProviderServices : DbProviderServices
    {
        public static readonly StandInProviderServices Instance = new StandInProviderServices();
        static readonly StandInProviderManifest Manifest = new StandInProviderManifest();

        StandInProviderServices()
        {
            var invariant = StandInProviderFactory.InvariantName;
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(() => new StandInMigrationSqlGenerator(), invariant));
            AddDependencyResolver(new SingletonDependencyResolver<TableExistenceChecker>(new StandInTableExistenceChecker(), invariant));
            AddDependencyResolver(new SingletonDependencyResolver<DbProviderFactory>(StandInProviderFactory.Instance, invariant));
            AddDependencyResolver(new SingletonDependencyResolver<IProviderInvariantName>(new InvariantNameInfo(), k => k is StandInProviderFactory));
        }

        sealed class InvariantNameInfo : IProviderInvariantName
        {
            public string Name => StandInProviderFactory.InvariantName;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new StandInCommandDefinition(SqlGenerator.Generate(commandTree));
        }

        /// <summary>
        /// Always returns the fixed manifest token without contacting the server, whereas the SQL
        /// Server provider derives the token from the server's version.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => StandInProviderManifest.Token;

        /// <summary>
        /// Ignores the token and returns the one shared manifest.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => Manifest;

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            // Widens byte and sbyte values to short before they are set, which the SQL Server
            // provider does not do; PgType stores Byte and SByte columns as smallint on this
            // server.
            if (value is byte b) value = (short)b;
            else if (value is sbyte sb) value = (short)sb;
            if (parameter is NpgsqlParameter np && parameterType != null) np.NpgsqlDbType = StandInProviderManifest.NpgsqlType(parameterType);
            parameter.Value = value ?? DBNull.Value;
        }

        static NpgsqlConnectionStringBuilder Target(DbConnection connection, out string database)
        {
            var b = SqlConnectionStringTranslator.Build(connection.ConnectionString);
            database = b.Database;
            if (string.IsNullOrEmpty(database)) throw new InvalidOperationException("The connection string names no database.");
            b.Database = "postgres";
            b.Pooling = false;
            return b;
        }

        static object OnServer(DbConnection connection, int? timeout, string sql, string database)
        {
            var b = Target(connection, out _);
            using (var c = new NpgsqlConnection(b.ConnectionString))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                {
                    if (timeout.HasValue) cmd.CommandTimeout = timeout.Value;
                    cmd.Parameters.AddWithValue("name", database);
                    return cmd.ExecuteScalar();
                }
            }
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Target(connection, out var database);
            return OnServer(connection, commandTimeout, "SELECT count(*) FROM pg_database WHERE datname = @name", database) is long n && n > 0;
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Target(connection, out var database);
            OnServer(connection, commandTimeout, "CREATE DATABASE " + PgNames.Quote(database), database);
            DatabaseSetup.Forget();
            var script = DbCreateDatabaseScript(StandInProviderManifest.Token, storeItemCollection);
            using (var c = new StandInConnection(connection.ConnectionString))
            {
                c.Open();
                if (script.Length > 0)
                    using (var cmd = c.CreateCommand())
                    {
                        if (commandTimeout.HasValue) cmd.CommandTimeout = commandTimeout.Value;
                        cmd.CommandText = StandInCommand.NativeMarker + script;
                        cmd.ExecuteNonQuery();
                    }
            }
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            return storeItemCollection == null ? "" : StandInMigrationSqlGenerator.CreateScript(storeItemCollection);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Target(connection, out var database);
            NpgsqlConnection.ClearAllPools();
            OnServer(connection, commandTimeout, "DROP DATABASE IF EXISTS " + PgNames.Quote(database) + " WITH (FORCE)", database);
            DatabaseSetup.Forget();
        }
    }

    internal sealed class StandInCommandDefinition : DbCommandDefinition
    {
        readonly GeneratedCommand _command;

        public StandInCommandDefinition(GeneratedCommand command)
        {
            _command = command;
        }

        public override DbCommand CreateCommand()
        {
            var cmd = new StandInCommand { CommandText = StandInCommand.NativeMarker + _command.Sql, ResultTypes = _command.ResultTypes };
            foreach (var p in _command.Parameters) cmd.Parameters.Add(p.Clone());
            return cmd;
        }
    }
}
