/*
 * Builds a DevExpress report with one detail row per row of the "Products" SQL query. Each row
 * shows the brand, quantity, net sales, margin percentage and its share of total net sales, and a
 * footer totals net sales. The FromDate and ToDate report parameters feed the query and the period
 * label in the top margin. CompanyInfo replaces the placeholder footer text once construction has
 * laid out the controls.
 */
using System;
using DraviNix.GenericData;

namespace DraviNix.Report.Report
{
    public class HitparadeOfBrands : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRTable table1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow1;
        private DevExpress.XtraReports.UI.XRTableCell tableCell1;
        private DevExpress.XtraReports.UI.XRTableCell tableCell2;
        private DevExpress.XtraReports.UI.XRTableCell tableCell4;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRPageInfo pageInfo2;
        private DevExpress.XtraReports.UI.XRPageInfo pageInfo1;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.DataAccess.Sql.SqlDataSource dravinix;
        /// <summary>
        /// Feeds the SQL query's FromDate parameter and the start of the period label.
        /// </summary>
        private DevExpress.XtraReports.Parameters.Parameter FromDate;
        /// <summary>
        /// Defaults to today and, like FromDate, goes to both the query and the period label.
        /// </summary>
        private DevExpress.XtraReports.Parameters.Parameter ToDate;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        /// <summary>
        /// Prints once in the report footer and totals net sales over the whole report, because its
        /// summary runs per report.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        /// <summary>
        /// Shows this row's net sales as a percentage of the summed net sales, so 50 against a sum
        /// of 200 gives 25.00%.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCompanyInfo;
        private System.ComponentModel.IContainer components = null;

        public HitparadeOfBrands()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only, so the value is kept only as the label text.
        /// </summary>
        public CompanyInfo CompanyInfo
        {
            set
            {
                // Name and City go on separate lines of the footer label. A null value throws, and
                // until this is set the label prints "...".
                xrLabelCompanyInfo.Text = value.Name + Environment.NewLine + value.City;
            }
        }

        /// <summary>
        /// Disposing components also releases the SQL data source, which is created inside that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ratio is (net ex VAT minus purchase) divided by net ex VAT, and shows 0 when net ex VAT
        /// is 0; 200 and 150 give 25.00%. FromDate defaults to 1 January of the current year,
        /// because year Y adds Y-1 years to year 1.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.XtraReports.UI.XRSummary xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.DataAccess.ConnectionParameters.MsSqlConnectionParameters msSqlConnectionParameters1 = new DevExpress.DataAccess.ConnectionParameters.MsSqlConnectionParameters();
            DevExpress.DataAccess.Sql.CustomSqlQuery customSqlQuery1 = new DevExpress.DataAccess.Sql.CustomSqlQuery();
            DevExpress.DataAccess.Sql.QueryParameter queryParameter1 = new DevExpress.DataAccess.Sql.QueryParameter();
            DevExpress.DataAccess.Sql.QueryParameter queryParameter2 = new DevExpress.DataAccess.Sql.QueryParameter();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HitparadeOfBrands));
            DevExpress.DataAccess.Sql.MasterDetailInfo masterDetailInfo1 = new DevExpress.DataAccess.Sql.MasterDetailInfo();
            DevExpress.DataAccess.Sql.RelationColumnInfo relationColumnInfo1 = new DevExpress.DataAccess.Sql.RelationColumnInfo();
            DevExpress.DataAccess.Sql.MasterDetailInfo masterDetailInfo2 = new DevExpress.DataAccess.Sql.MasterDetailInfo();
            DevExpress.DataAccess.Sql.RelationColumnInfo relationColumnInfo2 = new DevExpress.DataAccess.Sql.RelationColumnInfo();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            label1 = new DevExpress.XtraReports.UI.XRLabel();
            table1 = new DevExpress.XtraReports.UI.XRTable();
            tableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            tableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            tableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            tableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            xrLabelCompanyInfo = new DevExpress.XtraReports.UI.XRLabel();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            pageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            pageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            dravinix = new DevExpress.DataAccess.Sql.SqlDataSource(components);
            FromDate = new DevExpress.XtraReports.Parameters.Parameter();
            ToDate = new DevExpress.XtraReports.Parameters.Parameter();
            ((System.ComponentModel.ISupportInitialize)table1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            //
            // TopMargin
            //
            TopMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel4, xrLabel3, label1, table1 });
            TopMargin.HeightF = 115F;
            TopMargin.Name = "TopMargin";
            //
            // xrLabel4
            //
            xrLabel4.Font = new System.Drawing.Font("Segoe UI", 10F);
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(384.1667F, 22.91667F);
            xrLabel4.Multiline = true;
            xrLabel4.Name = "xrLabel4";
            xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel4.SizeF = new System.Drawing.SizeF(100F, 33.95834F);
            xrLabel4.StylePriority.UseFont = false;
            xrLabel4.StylePriority.UseTextAlignment = false;
            xrLabel4.Text = "Periode";
            xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrLabel4.TextFormatString = "{0:d}";
            //
            // xrLabel3
            //
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:d} - {1:d}', ?FromDate, ?ToDate)")});
            xrLabel3.Font = new System.Drawing.Font("Segoe UI", 10F);
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(484.1667F, 22.91667F);
            xrLabel3.Multiline = true;
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel3.SizeF = new System.Drawing.SizeF(207.8333F, 33.95834F);
            xrLabel3.StylePriority.UseFont = false;
            xrLabel3.StylePriority.UseTextAlignment = false;
            xrLabel3.Text = "xrLabel3";
            xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // label1
            //
            label1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            label1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 22.91667F);
            label1.Multiline = true;
            label1.Name = "label1";
            label1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            label1.SizeF = new System.Drawing.SizeF(316.6667F, 33.95834F);
            label1.StylePriority.UseFont = false;
            label1.StylePriority.UseTextAlignment = false;
            label1.Text = "Hitparade van de merken";
            label1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // table1
            //
            table1.BackColor = System.Drawing.Color.FromArgb(235, 241, 221);
            table1.BorderColor = System.Drawing.Color.Olive;
            table1.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            table1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            table1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 71.875F);
            table1.Name = "table1";
            table1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            table1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { tableRow1 });
            table1.SizeF = new System.Drawing.SizeF(665.8333F, 43.12499F);
            table1.StylePriority.UseBackColor = false;
            table1.StylePriority.UseBorderColor = false;
            table1.StylePriority.UseBorders = false;
            table1.StylePriority.UseFont = false;
            //
            // tableRow1
            //
            tableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { tableCell1, tableCell2, tableCell4, xrTableCell1, xrTableCell2 });
            tableRow1.Name = "tableRow1";
            tableRow1.Weight = 1D;
            //
            // tableCell1
            //
            tableCell1.Multiline = true;
            tableCell1.Name = "tableCell1";
            tableCell1.StylePriority.UseTextAlignment = false;
            tableCell1.Text = "Merk";
            tableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            tableCell1.Weight = 3.242122713753549D;
            //
            // tableCell2
            //
            tableCell2.Multiline = true;
            tableCell2.Name = "tableCell2";
            tableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 6, 0, 0, 100F);
            tableCell2.StylePriority.UsePadding = false;
            tableCell2.StylePriority.UseTextAlignment = false;
            tableCell2.Text = "Aantal";
            tableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            tableCell2.Weight = 0.8809129800348334D;
            //
            // tableCell4
            //
            tableCell4.Multiline = true;
            tableCell4.Name = "tableCell4";
            tableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 6, 0, 0, 100F);
            tableCell4.StylePriority.UsePadding = false;
            tableCell4.StylePriority.UseTextAlignment = false;
            tableCell4.Text = "Netto omzet";
            tableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            tableCell4.Weight = 1.0443810637878865D;
            //
            // xrTableCell1
            //
            xrTableCell1.Multiline = true;
            xrTableCell1.Name = "xrTableCell1";
            xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 6, 0, 0, 100F);
            xrTableCell1.StylePriority.UsePadding = false;
            xrTableCell1.StylePriority.UseTextAlignment = false;
            xrTableCell1.Text = "Marge";
            xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell1.Weight = 1.0443810637878865D;
            //
            // xrTableCell2
            //
            xrTableCell2.Multiline = true;
            xrTableCell2.Name = "xrTableCell2";
            xrTableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 6, 0, 0, 100F);
            xrTableCell2.StylePriority.UsePadding = false;
            xrTableCell2.StylePriority.UseTextAlignment = false;
            xrTableCell2.Text = "Ratio";
            xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell2.Weight = 1.0443810637878865D;
            //
            // Detail
            //
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel8, xrLabel7, xrLabel2, xrLabel5, xrLabel1 });
            Detail.HeightF = 23F;
            Detail.Name = "Detail";
            Detail.Scripts.OnBeforePrint = "Detail_BeforePrint";
            //
            // xrLabel8
            //
            xrLabel8.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[salesNetValue]/sum([salesNetValue])")});
            xrLabel8.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(570F, 0F);
            xrLabel8.Multiline = true;
            xrLabel8.Name = "xrLabel8";
            xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel8.SizeF = new System.Drawing.SizeF(95.83331F, 23F);
            xrLabel8.StylePriority.UseFont = false;
            xrLabel8.Text = "xrLabel2";
            xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel8.TextFormatString = "{0:0.00%}";
            //
            // xrLabel7
            //
            xrLabel7.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "iif([salesNetExVatValue]<>0 ,([salesNetExVatValue]-[PurchaseValue])/[salesNetExVatValue], 0)")});
            xrLabel7.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(474.1667F, 0F);
            xrLabel7.Multiline = true;
            xrLabel7.Name = "xrLabel7";
            xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel7.SizeF = new System.Drawing.SizeF(95.83331F, 23F);
            xrLabel7.StylePriority.UseFont = false;
            xrLabel7.Text = "xrLabel2";
            xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel7.TextFormatString = "{0:0.00%}";
            //
            // xrLabel2
            //
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[salesNetValue]")});
            xrLabel2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(378.3333F, 0F);
            xrLabel2.Multiline = true;
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel2.SizeF = new System.Drawing.SizeF(95.83331F, 23F);
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.Text = "xrLabel2";
            xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel2.TextFormatString = "{0:n2}";
            //
            // xrLabel5
            //
            xrLabel5.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[salesQuantity]")});
            xrLabel5.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(297.5F, 0F);
            xrLabel5.Multiline = true;
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel5.SizeF = new System.Drawing.SizeF(80.83334F, 23F);
            xrLabel5.StylePriority.UseFont = false;
            xrLabel5.Text = "xrLabel5";
            xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel5.TextFormatString = "{0:n2}";
            //
            // xrLabel1
            //
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "isnull([BrandName], 'Zonder merk')")});
            xrLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel1.Multiline = true;
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel1.SizeF = new System.Drawing.SizeF(297.5F, 23F);
            xrLabel1.StylePriority.UseFont = false;
            xrLabel1.Text = "xrLabel1";
            //
            // BottomMargin
            //
            BottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelCompanyInfo, xrLine1, pageInfo2, pageInfo1 });
            BottomMargin.Name = "BottomMargin";
            //
            // xrLabelCompanyInfo
            //
            xrLabelCompanyInfo.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            xrLabelCompanyInfo.LocationFloat = new DevExpress.Utils.PointFloat(160.7422F, 10F);
            xrLabelCompanyInfo.Multiline = true;
            xrLabelCompanyInfo.Name = "xrLabelCompanyInfo";
            xrLabelCompanyInfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabelCompanyInfo.SizeF = new System.Drawing.SizeF(393.4245F, 23F);
            xrLabelCompanyInfo.StylePriority.UseFont = false;
            xrLabelCompanyInfo.StylePriority.UseTextAlignment = false;
            xrLabelCompanyInfo.Text = "...";
            xrLabelCompanyInfo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            //
            // xrLine1
            //
            xrLine1.BorderColor = System.Drawing.Color.Black;
            xrLine1.ForeColor = System.Drawing.Color.Olive;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(792.0709F, 10F);
            xrLine1.StylePriority.UseBorderColor = false;
            xrLine1.StylePriority.UseForeColor = false;
            //
            // pageInfo2
            //
            pageInfo2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            pageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10F);
            pageInfo2.Name = "pageInfo2";
            pageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            pageInfo2.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            pageInfo2.SizeF = new System.Drawing.SizeF(160.7422F, 23F);
            pageInfo2.StylePriority.UseFont = false;
            //
            // pageInfo1
            //
            pageInfo1.Font = new System.Drawing.Font("Segoe UI", 10F);
            pageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(591.9999F, 10F);
            pageInfo1.Name = "pageInfo1";
            pageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            pageInfo1.SizeF = new System.Drawing.SizeF(100F, 23F);
            pageInfo1.StylePriority.UseFont = false;
            pageInfo1.StylePriority.UseTextAlignment = false;
            pageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            //
            // ReportFooter
            //
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel6 });
            ReportFooter.HeightF = 37.16667F;
            ReportFooter.Name = "ReportFooter";
            //
            // xrLabel6
            //
            xrLabel6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "sumSum([salesNetValue])")});
            xrLabel6.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(378.3333F, 0F);
            xrLabel6.Multiline = true;
            xrLabel6.Name = "xrLabel6";
            xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel6.SizeF = new System.Drawing.SizeF(95.83331F, 23F);
            xrLabel6.StylePriority.UseFont = false;
            xrSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            xrLabel6.Summary = xrSummary1;
            xrLabel6.Text = "xrLabel5";
            xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel6.TextFormatString = "{0:n2}";
            //
            // dravinix
            //
            dravinix.ConnectionName = "localhost_DraviNixV7Dev_Connection";
            msSqlConnectionParameters1.AuthorizationType = DevExpress.DataAccess.ConnectionParameters.MsSqlAuthorizationType.Windows;
            msSqlConnectionParameters1.DatabaseName = "DraviNixV7Dev";
            msSqlConnectionParameters1.ServerName = "localhost\\sqlexpress";
            dravinix.ConnectionParameters = msSqlConnectionParameters1;
            dravinix.Name = "dravinix";
            customSqlQuery1.Name = "Products";
            queryParameter1.Name = "FromDate";
            queryParameter1.Type = typeof(DevExpress.DataAccess.Expression);
            queryParameter1.Value = new DevExpress.DataAccess.Expression("?FromDate", typeof(System.DateTime));
            queryParameter2.Name = "ToDate";
            queryParameter2.Type = typeof(DevExpress.DataAccess.Expression);
            queryParameter2.Value = new DevExpress.DataAccess.Expression("?ToDate", typeof(System.DateTime));
            customSqlQuery1.Parameters.Add(queryParameter1);
            customSqlQuery1.Parameters.Add(queryParameter2);
            customSqlQuery1.Sql = resources.GetString("customSqlQuery1.Sql");
            dravinix.Queries.AddRange(new DevExpress.DataAccess.Sql.SqlQuery[] { customSqlQuery1 });
            masterDetailInfo1.DetailQueryName = "ProductStockView";
            relationColumnInfo1.NestedKeyColumn = "ProductId";
            relationColumnInfo1.ParentKeyColumn = "ProductId";
            masterDetailInfo1.KeyColumns.Add(relationColumnInfo1);
            masterDetailInfo1.MasterQueryName = "Products";
            masterDetailInfo2.DetailQueryName = "Salesview";
            relationColumnInfo2.NestedKeyColumn = "ProductId";
            relationColumnInfo2.ParentKeyColumn = "ProductId";
            masterDetailInfo2.KeyColumns.Add(relationColumnInfo2);
            masterDetailInfo2.MasterQueryName = "Products";
            dravinix.Relations.AddRange(new DevExpress.DataAccess.Sql.MasterDetailInfo[] { masterDetailInfo1, masterDetailInfo2 });
            dravinix.ResultSchemaSerializable = resources.GetString("dravinix.ResultSchemaSerializable");
            //
            // FromDate
            //
            FromDate.Description = "Verkopen - van datum";
            FromDate.ExpressionBindings.AddRange(new DevExpress.XtraReports.Expressions.BasicExpressionBinding[] {
                new DevExpress.XtraReports.Expressions.BasicExpressionBinding("Value", "AddYears(#0001-01-01#, GetYear(Today())-1)")});
            FromDate.Name = "FromDate";
            FromDate.Type = typeof(System.DateTime);
            FromDate.ValueInfo = "2022-01-01";
            //
            // ToDate
            //
            ToDate.Description = "Verkopen - tot datum";
            ToDate.ExpressionBindings.AddRange(new DevExpress.XtraReports.Expressions.BasicExpressionBinding[] {
                new DevExpress.XtraReports.Expressions.BasicExpressionBinding("Value", "Today()")});
            ToDate.Name = "ToDate";
            ToDate.Type = typeof(System.DateTime);
            //
            // HitparadeOfBrands
            //
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, Detail, BottomMargin, ReportFooter });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { dravinix });
            DataMember = "Products";
            DataSource = dravinix;
            DisplayName = "Artikellijst - test met datasource=sql server";
            Margins = new System.Drawing.Printing.Margins(65, 70, 115, 100);
            PageHeight = 1169;
            PageWidth = 827;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] { FromDate, ToDate });
            Scripts.OnBeforePrint = "ProductReport_BeforePrint";
            ScriptsSource = "\r\nprivate void ProductReport_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {\r\n\r\n}\r\n\r\nprivate void Detail_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {\r\n\r\n}\r\n";
            StyleSheetPath = "";
            Version = "19.2";
            ((System.ComponentModel.ISupportInitialize)table1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
