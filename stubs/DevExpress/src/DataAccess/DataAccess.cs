// Stand-in for DevExpress DataAccess (not served by any registry): the data sources a report is
// given. They hold what the designer and the business layer set; a report lists the rows of an
// object data source, or of a SQL data source's query, run through the program's connection.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DevExpress.DataAccess
{
    public class Expression
    {
        public Expression(string expressionString, Type resultType)
        {
            ExpressionString = expressionString;
            ResultType = resultType;
        }

        internal string ExpressionString { get; }
        internal Type ResultType { get; }
    }
}

namespace DevExpress.DataAccess.ConnectionParameters
{
    public abstract class DataConnectionParametersBase
    {
    }

    public enum MsSqlAuthorizationType { Windows = 1, SqlServer }

    public class MsSqlConnectionParameters : DataConnectionParametersBase
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public MsSqlAuthorizationType AuthorizationType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>
    /// DataSource is the bound object or, in a saved layout, its type.
    /// </summary>
    public class ObjectDataSource : Component
    {
        public object DataSource { get; set; }
    }
}

namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource : Component
    {
        public SqlDataSource(IContainer container)
        {
            container?.Add(this);
        }

        internal SqlDataSource() { }

        public string Name { get; set; }
        public string ConnectionName { get; set; }
        public ConnectionParameters.DataConnectionParametersBase ConnectionParameters { get; set; }
        public SqlQueryCollection Queries { get; } = new SqlQueryCollection();
        public List<MasterDetailInfo> Relations { get; } = new List<MasterDetailInfo>();
        public string ResultSchemaSerializable { get; set; }

        /// <summary>
        /// Runs the query of that name (else the first) through Entity Framework's connection
        /// factory, the program's own, on the server, database and credentials of
        /// ConnectionParameters. A query parameter bound to "?Name" takes that report parameter's
        /// value.
        /// </summary>
        internal DataTable Fill(string queryName, IList<XtraReports.Parameters.Parameter> reportParameters)
        {
            var query = Queries.OfType<CustomSqlQuery>().FirstOrDefault(q => q.Name == queryName) ?? Queries.OfType<CustomSqlQuery>().FirstOrDefault();
            var table = new DataTable(query?.Name);
            if (!(ConnectionParameters is DevExpress.DataAccess.ConnectionParameters.MsSqlConnectionParameters cp) || query == null) return table;
            var builder = new SqlConnectionStringBuilder { DataSource = cp.ServerName ?? "", InitialCatalog = cp.DatabaseName ?? "" };
            if (cp.AuthorizationType == DevExpress.DataAccess.ConnectionParameters.MsSqlAuthorizationType.Windows) builder.IntegratedSecurity = true;
            else { builder.UserID = cp.UserName ?? ""; builder.Password = cp.Password ?? ""; }
            using (var connection = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(builder.ConnectionString))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query.Sql;
                foreach (var p in query.Parameters)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = p.Name;
                    parameter.Value = (p.Value is Expression e && e.ExpressionString.StartsWith("?")
                        ? reportParameters.FirstOrDefault(r => r.Name == e.ExpressionString.Substring(1))?.Value : p.Value) ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                connection.Open();
                using (var reader = command.ExecuteReader()) table.Load(reader);
            }
            return table;
        }
    }

    public class SqlQueryCollection : List<SqlQuery>
    {
    }

    public abstract class SqlQuery
    {
        public string Name { get; set; }
        public List<QueryParameter> Parameters { get; } = new List<QueryParameter>();
    }

    public class CustomSqlQuery : SqlQuery
    {
        public string Sql { get; set; }
    }

    public class QueryParameter
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class MasterDetailInfo
    {
        public string MasterQueryName { get; set; }
        public string DetailQueryName { get; set; }
        public List<RelationColumnInfo> KeyColumns { get; } = new List<RelationColumnInfo>();
    }

    public class RelationColumnInfo
    {
        public string ParentKeyColumn { get; set; }
        public string NestedKeyColumn { get; set; }
    }
}
