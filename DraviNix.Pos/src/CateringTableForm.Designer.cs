namespace DraviNix.Pos
{
    partial class CateringTableForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.baseGridControl1 = new DraviNix.Winforms.Controls.BaseGridControl();
            this.bindingSourceCateringTable = new System.Windows.Forms.BindingSource(this.components);
            this.gridViewCateringTable = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnTotalAllTables = new DevExpress.XtraGrid.Columns.GridColumn();
            this.labelTitleLeft = new DraviNix.Winforms.Controls.Label();
            this.baseGridControl3 = new DraviNix.Winforms.Controls.BaseGridControl();
            this.bindingSourceTableDetail = new System.Windows.Forms.BindingSource(this.components);
            this.gridViewTableDetail = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnQuantity = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnPrice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSubTotal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.buttonSelectSource = new DraviNix.Winforms.Controls.Button();
            this.labelTitleRight = new DraviNix.Winforms.Controls.Label();
            this.labelSource = new DraviNix.Winforms.Controls.Label();
            this.labelDestination = new DraviNix.Winforms.Controls.Label();
            this.buttonSelectDestination = new DraviNix.Winforms.Controls.Button();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.label6 = new DraviNix.Winforms.Controls.Label();
            this.label5 = new DraviNix.Winforms.Controls.Label();
            this.buttonClear = new DraviNix.Winforms.Controls.Button();
            this.buttonTransferTable = new DraviNix.Winforms.Controls.Button();
            this.labelSelectedTable = new DraviNix.Winforms.Controls.Label();
            ((System.ComponentModel.ISupportInitialize)(this.baseGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceCateringTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCateringTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.baseGridControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceTableDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTableDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // baseGridControl1
            // 
            this.baseGridControl1.DataSource = this.bindingSourceCateringTable;
            this.baseGridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.baseGridControl1.Location = new System.Drawing.Point(15, 38);
            this.baseGridControl1.MainView = this.gridViewCateringTable;
            this.baseGridControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.baseGridControl1.Name = "baseGridControl1";
            this.baseGridControl1.Size = new System.Drawing.Size(371, 434);
            this.baseGridControl1.TabIndex = 0;
            this.baseGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewCateringTable});
            this.baseGridControl1.DoubleClick += new System.EventHandler(this.baseGridControl1_DoubleClick);
            // 
            // bindingSourceCateringTable
            // 
            this.bindingSourceCateringTable.CurrentChanged += new System.EventHandler(this.bindingSourceCateringTableTop_CurrentChanged);
            // 
            // gridViewCateringTable
            // 
            this.gridViewCateringTable.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn3,
            this.gridColumnTotalAllTables});
            this.gridViewCateringTable.DetailHeight = 431;
            this.gridViewCateringTable.GridControl = this.baseGridControl1;
            this.gridViewCateringTable.Name = "gridViewCateringTable";
            this.gridViewCateringTable.OptionsBehavior.Editable = false;
            this.gridViewCateringTable.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewCateringTable.OptionsView.ColumnAutoWidth = false;
            this.gridViewCateringTable.OptionsView.ShowFooter = true;
            this.gridViewCateringTable.OptionsView.ShowGroupPanel = false;
            this.gridViewCateringTable.DoubleClick += new System.EventHandler(this.gridViewCateringTable_DoubleClick);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "#";
            this.gridColumn1.FieldName = "CateringTableId";
            this.gridColumn1.MinWidth = 23;
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 33;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Omschrijving";
            this.gridColumn2.FieldName = "Description";
            this.gridColumn2.MinWidth = 23;
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 115;
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "Zone";
            this.gridColumn3.FieldName = "Zone";
            this.gridColumn3.MinWidth = 23;
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 2;
            this.gridColumn3.Width = 103;
            // 
            // gridColumnTotalAllTables
            // 
            this.gridColumnTotalAllTables.Caption = "Totaal";
            this.gridColumnTotalAllTables.FieldName = "TotalAmount";
            this.gridColumnTotalAllTables.MinWidth = 23;
            this.gridColumnTotalAllTables.Name = "gridColumnTotalAllTables";
            this.gridColumnTotalAllTables.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "TotalAmount", "{0:0.##}")});
            this.gridColumnTotalAllTables.Visible = true;
            this.gridColumnTotalAllTables.VisibleIndex = 3;
            this.gridColumnTotalAllTables.Width = 70;
            // 
            // labelTitleLeft
            // 
            this.labelTitleLeft.Location = new System.Drawing.Point(15, 15);
            this.labelTitleLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelTitleLeft.Name = "labelTitleLeft";
            this.labelTitleLeft.Size = new System.Drawing.Size(76, 16);
            this.labelTitleLeft.TabIndex = 2;
            this.labelTitleLeft.Text = "Actieve tafels";
            // 
            // baseGridControl3
            // 
            this.baseGridControl3.DataSource = this.bindingSourceTableDetail;
            this.baseGridControl3.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.baseGridControl3.Location = new System.Drawing.Point(392, 38);
            this.baseGridControl3.MainView = this.gridViewTableDetail;
            this.baseGridControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.baseGridControl3.Name = "baseGridControl3";
            this.baseGridControl3.Size = new System.Drawing.Size(464, 357);
            this.baseGridControl3.TabIndex = 3;
            this.baseGridControl3.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTableDetail});
            // 
            // gridViewTableDetail
            // 
            this.gridViewTableDetail.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnQuantity,
            this.gridColumn5,
            this.gridColumnPrice,
            this.gridColumnSubTotal});
            this.gridViewTableDetail.DetailHeight = 431;
            this.gridViewTableDetail.GridControl = this.baseGridControl3;
            this.gridViewTableDetail.Name = "gridViewTableDetail";
            this.gridViewTableDetail.OptionsBehavior.Editable = false;
            this.gridViewTableDetail.OptionsView.ColumnAutoWidth = false;
            this.gridViewTableDetail.OptionsView.ShowFooter = true;
            this.gridViewTableDetail.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnQuantity
            // 
            this.gridColumnQuantity.Caption = "Aantal";
            this.gridColumnQuantity.FieldName = "Quantity";
            this.gridColumnQuantity.MinWidth = 23;
            this.gridColumnQuantity.Name = "gridColumnQuantity";
            this.gridColumnQuantity.Visible = true;
            this.gridColumnQuantity.VisibleIndex = 0;
            this.gridColumnQuantity.Width = 73;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "Omschrijving";
            this.gridColumn5.FieldName = "Description";
            this.gridColumn5.MinWidth = 23;
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 1;
            this.gridColumn5.Width = 181;
            // 
            // gridColumnPrice
            // 
            this.gridColumnPrice.Caption = "Prijs";
            this.gridColumnPrice.FieldName = "Price";
            this.gridColumnPrice.MinWidth = 23;
            this.gridColumnPrice.Name = "gridColumnPrice";
            this.gridColumnPrice.Visible = true;
            this.gridColumnPrice.VisibleIndex = 2;
            this.gridColumnPrice.Width = 71;
            // 
            // gridColumnSubTotal
            // 
            this.gridColumnSubTotal.Caption = "Subtotaal";
            this.gridColumnSubTotal.FieldName = "SubTotal";
            this.gridColumnSubTotal.MinWidth = 23;
            this.gridColumnSubTotal.Name = "gridColumnSubTotal";
            this.gridColumnSubTotal.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "SubTotal", "{0:0.##}")});
            this.gridColumnSubTotal.Visible = true;
            this.gridColumnSubTotal.VisibleIndex = 3;
            this.gridColumnSubTotal.Width = 87;
            // 
            // buttonSelectSource
            // 
            this.buttonSelectSource.Location = new System.Drawing.Point(203, 480);
            this.buttonSelectSource.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonSelectSource.Name = "buttonSelectSource";
            this.buttonSelectSource.Size = new System.Drawing.Size(87, 28);
            this.buttonSelectSource.TabIndex = 5;
            this.buttonSelectSource.Text = "Van tafel";
            this.buttonSelectSource.Click += new System.EventHandler(this.buttonSelectSource_Click);
            // 
            // labelTitleRight
            // 
            this.labelTitleRight.Location = new System.Drawing.Point(392, 15);
            this.labelTitleRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelTitleRight.Name = "labelTitleRight";
            this.labelTitleRight.Size = new System.Drawing.Size(103, 16);
            this.labelTitleRight.TabIndex = 7;
            this.labelTitleRight.Text = "Detail van de tafel";
            // 
            // labelSource
            // 
            this.labelSource.Location = new System.Drawing.Point(65, 36);
            this.labelSource.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new System.Drawing.Size(12, 16);
            this.labelSource.TabIndex = 8;
            this.labelSource.Text = "...";
            this.labelSource.Click += new System.EventHandler(this.labelSource_Click);
            // 
            // labelDestination
            // 
            this.labelDestination.Location = new System.Drawing.Point(65, 66);
            this.labelDestination.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelDestination.Name = "labelDestination";
            this.labelDestination.Size = new System.Drawing.Size(12, 16);
            this.labelDestination.TabIndex = 9;
            this.labelDestination.Text = "...";
            this.labelDestination.Click += new System.EventHandler(this.labelDestination_Click);
            // 
            // buttonSelectDestination
            // 
            this.buttonSelectDestination.Location = new System.Drawing.Point(297, 480);
            this.buttonSelectDestination.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonSelectDestination.Name = "buttonSelectDestination";
            this.buttonSelectDestination.Size = new System.Drawing.Size(87, 28);
            this.buttonSelectDestination.TabIndex = 10;
            this.buttonSelectDestination.Text = "Naar tafel";
            this.buttonSelectDestination.Click += new System.EventHandler(this.buttonSelectDestination_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.label6);
            this.groupControl1.Controls.Add(this.label5);
            this.groupControl1.Controls.Add(this.buttonClear);
            this.groupControl1.Controls.Add(this.buttonTransferTable);
            this.groupControl1.Controls.Add(this.labelDestination);
            this.groupControl1.Controls.Add(this.labelSource);
            this.groupControl1.Location = new System.Drawing.Point(392, 402);
            this.groupControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(464, 106);
            this.groupControl1.TabIndex = 11;
            this.groupControl1.Text = "Transfereer tafelrekening";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(21, 66);
            this.label6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(27, 16);
            this.label6.TabIndex = 11;
            this.label6.Text = "Naar";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(21, 36);
            this.label5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(22, 16);
            this.label5.TabIndex = 10;
            this.label5.Text = "Van";
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(371, 60);
            this.buttonClear.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(87, 28);
            this.buttonClear.TabIndex = 1;
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonTransferTable
            // 
            this.buttonTransferTable.Location = new System.Drawing.Point(371, 30);
            this.buttonTransferTable.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonTransferTable.Name = "buttonTransferTable";
            this.buttonTransferTable.Size = new System.Drawing.Size(87, 28);
            this.buttonTransferTable.TabIndex = 0;
            this.buttonTransferTable.Text = "Verplaats";
            this.buttonTransferTable.Click += new System.EventHandler(this.buttonTransferTable_Click);
            // 
            // labelSelectedTable
            // 
            this.labelSelectedTable.Appearance.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSelectedTable.Appearance.Options.UseFont = true;
            this.labelSelectedTable.Appearance.Options.UseTextOptions = true;
            this.labelSelectedTable.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelSelectedTable.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelSelectedTable.Location = new System.Drawing.Point(567, 15);
            this.labelSelectedTable.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelSelectedTable.Name = "labelSelectedTable";
            this.labelSelectedTable.Size = new System.Drawing.Size(289, 16);
            this.labelSelectedTable.TabIndex = 12;
            this.labelSelectedTable.Text = "...";
            // 
            // CateringTableForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.ClientSize = new System.Drawing.Size(876, 525);
            this.Controls.Add(this.labelSelectedTable);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.buttonSelectDestination);
            this.Controls.Add(this.labelTitleRight);
            this.Controls.Add(this.buttonSelectSource);
            this.Controls.Add(this.baseGridControl3);
            this.Controls.Add(this.labelTitleLeft);
            this.Controls.Add(this.baseGridControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.Name = "CateringTableForm";
            this.Text = "Tafel beheer";
            this.Load += new System.EventHandler(this.CateringTableForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.baseGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceCateringTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCateringTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.baseGridControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceTableDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTableDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Winforms.Controls.BaseGridControl baseGridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewCateringTable;
        private System.Windows.Forms.BindingSource bindingSourceCateringTable;
        private Winforms.Controls.Label labelTitleLeft;
        private Winforms.Controls.BaseGridControl baseGridControl3;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTableDetail;
        private Winforms.Controls.Button buttonSelectSource;
        private Winforms.Controls.Label labelTitleRight;
        private System.Windows.Forms.BindingSource bindingSourceTableDetail;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnTotalAllTables;
        private Winforms.Controls.Label labelSource;
        private Winforms.Controls.Label labelDestination;
        private Winforms.Controls.Button buttonSelectDestination;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private Winforms.Controls.Button buttonClear;
        private Winforms.Controls.Button buttonTransferTable;
        private Winforms.Controls.Label label6;
        private Winforms.Controls.Label label5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnQuantity;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnPrice;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSubTotal;
        private Winforms.Controls.Label labelSelectedTable;
    }
}
