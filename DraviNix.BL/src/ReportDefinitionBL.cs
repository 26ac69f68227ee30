/*
 * Stores DevExpress XtraReport layouts as byte arrays in ReportDefinition rows and loads them
 * back, and prepares a report before it is shown. Loading by id opens its own short-lived master
 * context and can fall back to creating a default report type. The preparation helpers set company
 * info, replace an object data source, add a filter to custom SQL queries, and point a SQL source
 * at the active profile's master database. Every method is static and shares no state, so callers
 * choose which helpers to run and in what order.
 */
using System.IO;
using DevExpress.XtraReports.UI;
using DraviNix.GenericData;
using DraviNix.GUI.Report;
using DraviNix.MasterData;
using System;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.Sql;

namespace DraviNix.BL
{
    public class ReportDefinitionBL
    {

        /// <summary>
        /// The array holds the layout written by SaveLayout, which is the same format ToXtraReport
        /// reads back through FromStream.
        /// </summary>
        public static byte[] ToByteArray(DevExpress.XtraReports.UI.XtraReport xtraReport)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                xtraReport.SaveLayout(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The entity type comes from the name of the object data source's type. ReceptionDetail is
        /// kept only when the report has no ObjectDataSource. Otherwise the result is whatever
        /// Enum.TryParse writes, which is the enum's zero value when the name does not match.
        /// </summary>
        public static EntityTypes GetEntityType(XtraReport xtraReport)
        {
            EntityTypes entityType = EntityTypes.ReceptionDetail;
            var objectDataSource = xtraReport.DataSource as ObjectDataSource;
            if (objectDataSource != null)
            {
                var fullDataSourceName = objectDataSource.DataSource.ToString();
                // Keeps the text after the last dot, e.g. "DraviNix.MasterData.Reception" becomes
                // "Reception"; a name without a dot is used whole.
                var shortDataSourceName = fullDataSourceName.Substring(fullDataSourceName.LastIndexOf(".") + 1);
                // This overload of Enum.TryParse is case-sensitive, so the short name must match a
                // member exactly.
                Enum.TryParse(shortDataSourceName, out entityType);
            }
            return entityType;
        }

        /// <summary>
        /// ReportData is left unset here; it is filled later, for example from ToByteArray.
        /// </summary>
        public static ReportDefinition Create(EntityTypes entityType = EntityTypes.ReceptionDetail, string Description = default(string), int ReportTypeCOID = 0)
        {
            return new ReportDefinition()
            {
                DeleteCOID = (int)DeleteStates.Active,
                BaseEntityTypeCOID = (int)entityType,
                Description = Description,
                ReportTypeCOID = ReportTypeCOID,
            };
        }

        /// <summary>
        /// The report is fully loaded from the stream before the stream is disposed. A null
        /// ReportData makes the MemoryStream constructor throw.
        /// </summary>
        public static DevExpress.XtraReports.UI.XtraReport ToXtraReport(ReportDefinition reportDefinition)
        {
            using (var reportStream = new MemoryStream(reportDefinition.ReportData))
            {
                var xtrareport = DevExpress.XtraReports.UI.XtraReport.FromStream(reportStream, true);

                return xtrareport;
            }
        }

        /// <summary>
        /// An id of 0 with a default type skips the database entirely. An unknown id falls back to
        /// the default type, or returns null when there is none. DefaultReportType needs a
        /// parameterless constructor and must derive from XtraReport for the cast to succeed.
        /// </summary>
        public static DevExpress.XtraReports.UI.XtraReport ToXtraReport(int ReportDefinitionId, Type DefaultReportType = null)
        {
            if (ReportDefinitionId == 0 && DefaultReportType != null)
                return (DevExpress.XtraReports.UI.XtraReport)Activator.CreateInstance(DefaultReportType);
            using (var db = new MasterData.DraviNixMasterContext())
            {
                var reportDefinition = db.ReportDefinitions.FirstOrDefault(rd => rd.ReportDefinitionId == ReportDefinitionId);
                if (reportDefinition != null)
                    return ToXtraReport(reportDefinition);
                if (DefaultReportType != null)
                    return (DevExpress.XtraReports.UI.XtraReport)Activator.CreateInstance(DefaultReportType);
                else
                    return null;
            }
        }

        /// <summary>
        /// Unlike the overload above, this method has no fallback, so a missing id passes null to
        /// ToXtraReport.
        /// </summary>
        public static XtraReport GetById(int Id)
        {
            using (var db = new MasterData.DraviNixMasterContext())
            {
                var reportDefinition = db.ReportDefinitions.FirstOrDefault(x => x.ReportDefinitionId == Id);

                return ToXtraReport(reportDefinition);
            }
        }

        /// <summary>
        /// Only reports that derive from BaseDocumentReport receive company info; other reports are
        /// left unchanged.
        /// </summary>
        public static void PutCompanyInfo(XtraReport xtraReport, Warehouse SelectedWarehouse)
        {
            var baseReport = xtraReport as BaseDocumentReport;
            if (baseReport != null)
                baseReport.CompanyInfo = WarehouseBL.GetCompanyInfo(SelectedWarehouse);
        }

        public static bool ReportHasObjectDataSource(XtraReport SelectedReport)
        {
            return SelectedReport.DataSource as ObjectDataSource != null;
        }

        /// <summary>
        /// Data replaces the source only when the report already uses an ObjectDataSource;
        /// SQL-backed reports keep their source.
        /// </summary>
        public static void SetObjectDataSource(XtraReport SelectedReport, object data)
        {
            if (ReportHasObjectDataSource(SelectedReport))
                SelectedReport.DataSource = data;
        }

        /// <summary>
        /// Each opening bracket in the filter gets the table name as a prefix. For example, with
        /// TableName "Reception", "[Id] = 5" becomes "[Reception].[Id] = 5". Only CustomSqlQuery
        /// entries are rewritten, and an empty filter leaves the report unchanged.
        /// </summary>
        public static void SetSqlDataSourceFilter(XtraReport SelectedReport, string TableName, string FilterExpression)
        {
            if (string.IsNullOrEmpty(FilterExpression))
                return;
            FilterExpression = FilterExpression.Replace("[", "[" + TableName + "].[");
            var sqlDataSource = SelectedReport.DataSource as SqlDataSource;
            if (sqlDataSource != null)
            {
                SqlQueryCollection queries = sqlDataSource.Queries;
                foreach (SqlQuery query in sqlDataSource.Queries)
                {
                    if (query is DevExpress.DataAccess.Sql.CustomSqlQuery)
                    {
                        DevExpress.DataAccess.Sql.CustomSqlQuery q = query as DevExpress.DataAccess.Sql.CustomSqlQuery;
                        // "where" must have whitespace on both sides to match, and only the first
                        // match is used.
                        var match = System.Text.RegularExpressions.Regex.Match(q.Sql, @"\s+where\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // An existing WHERE gets the filter placed first and joined with " and ",
                        // e.g. "... where a=1" becomes "... where (F) and (a=1)".
                        if (match.Success)
                        {
                            var rest = q.Sql.Substring(match.Index + match.Length);
                            // The existing condition ends at the first group by, having or order
                            // by after WHERE. It is wrapped in parentheses so its ORs stay
                            // together: "where a=1 or b=2 order by c" becomes "where (F) and (a=1
                            // or b=2) order by c".
                            var end = System.Text.RegularExpressions.Regex.Match(rest, @"\s+(group\s+by|having|order\s+by)\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            int endIndex = end.Success ? end.Index : rest.Length;
                            q.Sql = q.Sql.Substring(0, match.Index + match.Length) + "(" + FilterExpression + ") and (" + rest.Substring(0, endIndex) + ")" + rest.Substring(endIndex);
                        }
                        else
                        {
                            // Without a WHERE, the clause goes before ORDER BY and a trailing
                            // space is appended: "select * from R order by c" becomes "select *
                            // from R where F order by c ". With neither WHERE nor ORDER BY, the
                            // clause is appended at the end.
                            var match2 = System.Text.RegularExpressions.Regex.Match(q.Sql, @"\s+order\s+by\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            if (match2.Success)
                            {
                                q.Sql = q.Sql.Substring(0, match2.Index) + " where " + FilterExpression + q.Sql.Substring(match2.Index) + " ";
                            }
                            else
                                q.Sql = q.Sql + " where " + FilterExpression;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only SQL sources whose name contains "dravinix" (any case) are pointed at the active
        /// profile's master database; other sources are left untouched.
        /// </summary>
        public static void ForceCredentials(XtraReport SelectedReport)
        {
            var sqlDataSource = SelectedReport.DataSource as DevExpress.DataAccess.Sql.SqlDataSource;
            if (sqlDataSource != null)
            {
                if (sqlDataSource.Name.ToLower().Contains("dravinix"))
                {
                    // Server and database always come from the active profile. A trusted
                    // connection switches to Windows authentication and leaves the user name and
                    // password as they were; otherwise SQL Server authentication gets the
                    // profile's user name and password.
                    var cp = sqlDataSource.ConnectionParameters as DevExpress.DataAccess.ConnectionParameters.MsSqlConnectionParameters;
                    cp.ServerName = Settings.ActiveProfile.ConnectionMasterDb.ServerNameExtractedFromConnectionString;
                    cp.DatabaseName = Settings.ActiveProfile.ConnectionMasterDb.DatabaseNameExtractedFromConnectionString;
                    if (Settings.ActiveProfile.ConnectionMasterDb.IsTrustedConnectionExtractedFromConnectionString)
                        cp.AuthorizationType = DevExpress.DataAccess.ConnectionParameters.MsSqlAuthorizationType.Windows;
                    else
                    {
                        cp.AuthorizationType = DevExpress.DataAccess.ConnectionParameters.MsSqlAuthorizationType.SqlServer;
                        cp.UserName = Settings.ActiveProfile.ConnectionMasterDb.UserNameExtractedFromConnectionString;
                        cp.Password = Settings.ActiveProfile.ConnectionMasterDb.PasswordExtractedFromConnectionString;
                    }
                }
            }
        }
    }
}
