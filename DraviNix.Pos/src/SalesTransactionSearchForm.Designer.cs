namespace DraviNix.Pos
{
  partial class SalesTransactionSearchForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.baseRibbon1 = new DraviNix.Winforms.User_Controls.BaseRibbon();
      this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
      this.baseGridControl1 = new DraviNix.Winforms.Controls.BaseGridControl();
      this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.colSalesTransactionId = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTransactionDateTime = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTransactionStartedDateTime = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTicketClosingUserId = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colClosingUser = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colSalesTransactionStateCOID = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colProcessed = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colSalesTicketNumber = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colPosVersionNumber = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colSalesInvoiceId = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colGlobalDiscountRate = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colGlobalDiscountAmount = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colCustomerId = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colNeedsInvoicing = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardStateCOID = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardStateCode = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardState = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardCollectDate = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardPoints = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardCollectSalesTransactionId = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalLines = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalPieces = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalAmount = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalDiscount = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalAmountNet = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalAmountNetRounded = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalPayed = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalRefund = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalDebt = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colRefundText = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colTotalBalance = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colIsRefund = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLineDiscountMode = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colGlobalDiscountMode = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colCurrentCateringTable = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colRefundMode = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colLoyaltyCardGlobalDiscountAmount = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colPosNumber = new DevExpress.XtraGrid.Columns.GridColumn();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.pictureEdit1 = new DraviNix.Winforms.Controls.PictureEdit();
      ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.baseGridControl1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // baseRibbon1
      // 
      this.baseRibbon1.AllowIncrementalSearch = false;
      this.baseRibbon1.CancelButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
      this.baseRibbon1.CRUDGroupVisible = false;
      this.baseRibbon1.CurrentFormState = DraviNix.Winforms.EntryFormController.FormStates.Viewing;
      this.baseRibbon1.Dock = System.Windows.Forms.DockStyle.Top;
      this.baseRibbon1.EditButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
      this.baseRibbon1.ImportExportVisible = false;
      this.baseRibbon1.Location = new System.Drawing.Point(0, 0);
      this.baseRibbon1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.baseRibbon1.Name = "baseRibbon1";
      this.baseRibbon1.NavigationGroupVisible = true;
      this.baseRibbon1.PreviewUserReportVisible = DevExpress.XtraBars.BarItemVisibility.Always;
      this.baseRibbon1.PrintPreviewVisible = false;
      this.baseRibbon1.SaveButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
      this.baseRibbon1.Size = new System.Drawing.Size(1006, 117);
      this.baseRibbon1.TabIndex = 0;
      this.baseRibbon1.ViewButtonsVisible = false;
      // 
      // bindingSource1
      // 
      this.bindingSource1.DataSource = typeof(DraviNix.Data.SalesTransaction);
      this.bindingSource1.CurrentChanged += new System.EventHandler(this.bindingSource1_CurrentChanged);
      // 
      // baseGridControl1
      // 
      this.baseGridControl1.DataSource = this.bindingSource1;
      this.baseGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.baseGridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.baseGridControl1.Location = new System.Drawing.Point(0, 117);
      this.baseGridControl1.MainView = this.gridView1;
      this.baseGridControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.baseGridControl1.Name = "baseGridControl1";
      this.baseGridControl1.Size = new System.Drawing.Size(589, 634);
      this.baseGridControl1.TabIndex = 1;
      this.baseGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
      // 
      // gridView1
      // 
      this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSalesTransactionId,
            this.colTransactionDateTime,
            this.colTransactionStartedDateTime,
            this.colTicketClosingUserId,
            this.colClosingUser,
            this.colSalesTransactionStateCOID,
            this.colProcessed,
            this.colSalesTicketNumber,
            this.colPosVersionNumber,
            this.colSalesInvoiceId,
            this.colGlobalDiscountRate,
            this.colGlobalDiscountAmount,
            this.colCustomerId,
            this.colNeedsInvoicing,
            this.colLoyaltyCardStateCOID,
            this.colLoyaltyCardStateCode,
            this.colLoyaltyCardState,
            this.colLoyaltyCardCollectDate,
            this.colLoyaltyCardPoints,
            this.colLoyaltyCardCollectSalesTransactionId,
            this.colTotalLines,
            this.colTotalPieces,
            this.colTotalAmount,
            this.colTotalDiscount,
            this.colTotalAmountNet,
            this.colTotalAmountNetRounded,
            this.colTotalPayed,
            this.colTotalRefund,
            this.colTotalDebt,
            this.colRefundText,
            this.colTotalBalance,
            this.colIsRefund,
            this.colLineDiscountMode,
            this.colGlobalDiscountMode,
            this.colCurrentCateringTable,
            this.colRefundMode,
            this.colLoyaltyCardGlobalDiscountAmount,
            this.colPosNumber});
      this.gridView1.DetailHeight = 431;
      this.gridView1.GridControl = this.baseGridControl1;
      this.gridView1.Name = "gridView1";
      this.gridView1.OptionsBehavior.Editable = false;
      this.gridView1.OptionsView.ColumnAutoWidth = false;
      this.gridView1.OptionsView.ShowAutoFilterRow = true;
      this.gridView1.OptionsView.ShowDetailButtons = false;
      this.gridView1.OptionsView.ShowGroupPanel = false;
      this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colTransactionDateTime, DevExpress.Data.ColumnSortOrder.Descending)});
      // 
      // colSalesTransactionId
      // 
      this.colSalesTransactionId.FieldName = "SalesTransactionId";
      this.colSalesTransactionId.MinWidth = 27;
      this.colSalesTransactionId.Name = "colSalesTransactionId";
      this.colSalesTransactionId.Width = 100;
      // 
      // colTransactionDateTime
      // 
      this.colTransactionDateTime.Caption = "Datum";
      this.colTransactionDateTime.DisplayFormat.FormatString = "dd-MM-yyyy HH:mm:ss";
      this.colTransactionDateTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      this.colTransactionDateTime.FieldName = "TransactionDateTime";
      this.colTransactionDateTime.MinWidth = 27;
      this.colTransactionDateTime.Name = "colTransactionDateTime";
      this.colTransactionDateTime.Visible = true;
      this.colTransactionDateTime.VisibleIndex = 0;
      this.colTransactionDateTime.Width = 188;
      // 
      // colTransactionStartedDateTime
      // 
      this.colTransactionStartedDateTime.FieldName = "TransactionStartedDateTime";
      this.colTransactionStartedDateTime.MinWidth = 27;
      this.colTransactionStartedDateTime.Name = "colTransactionStartedDateTime";
      this.colTransactionStartedDateTime.Width = 100;
      // 
      // colTicketClosingUserId
      // 
      this.colTicketClosingUserId.FieldName = "TicketClosingUserId";
      this.colTicketClosingUserId.MinWidth = 27;
      this.colTicketClosingUserId.Name = "colTicketClosingUserId";
      this.colTicketClosingUserId.Width = 100;
      // 
      // colClosingUser
      // 
      this.colClosingUser.FieldName = "ClosingUser";
      this.colClosingUser.MinWidth = 27;
      this.colClosingUser.Name = "colClosingUser";
      this.colClosingUser.Width = 100;
      // 
      // colSalesTransactionStateCOID
      // 
      this.colSalesTransactionStateCOID.Caption = "Status";
      this.colSalesTransactionStateCOID.FieldName = "SalesTransactionStateText";
      this.colSalesTransactionStateCOID.MinWidth = 27;
      this.colSalesTransactionStateCOID.Name = "colSalesTransactionStateCOID";
      this.colSalesTransactionStateCOID.Width = 145;
      // 
      // colProcessed
      // 
      this.colProcessed.FieldName = "Processed";
      this.colProcessed.MinWidth = 27;
      this.colProcessed.Name = "colProcessed";
      this.colProcessed.Width = 100;
      // 
      // colSalesTicketNumber
      // 
      this.colSalesTicketNumber.Caption = "Nummer";
      this.colSalesTicketNumber.FieldName = "SalesTicketNumber";
      this.colSalesTicketNumber.MinWidth = 27;
      this.colSalesTicketNumber.Name = "colSalesTicketNumber";
      this.colSalesTicketNumber.Visible = true;
      this.colSalesTicketNumber.VisibleIndex = 1;
      this.colSalesTicketNumber.Width = 100;
      // 
      // colPosVersionNumber
      // 
      this.colPosVersionNumber.FieldName = "PosVersionNumber";
      this.colPosVersionNumber.MinWidth = 27;
      this.colPosVersionNumber.Name = "colPosVersionNumber";
      this.colPosVersionNumber.Width = 100;
      // 
      // colSalesInvoiceId
      // 
      this.colSalesInvoiceId.Caption = "Factuur Id";
      this.colSalesInvoiceId.FieldName = "SalesInvoiceId";
      this.colSalesInvoiceId.MinWidth = 27;
      this.colSalesInvoiceId.Name = "colSalesInvoiceId";
      this.colSalesInvoiceId.Width = 100;
      // 
      // colGlobalDiscountRate
      // 
      this.colGlobalDiscountRate.FieldName = "GlobalDiscountRate";
      this.colGlobalDiscountRate.MinWidth = 27;
      this.colGlobalDiscountRate.Name = "colGlobalDiscountRate";
      this.colGlobalDiscountRate.Width = 100;
      // 
      // colGlobalDiscountAmount
      // 
      this.colGlobalDiscountAmount.FieldName = "GlobalDiscountAmount";
      this.colGlobalDiscountAmount.MinWidth = 27;
      this.colGlobalDiscountAmount.Name = "colGlobalDiscountAmount";
      this.colGlobalDiscountAmount.Width = 100;
      // 
      // colCustomerId
      // 
      this.colCustomerId.Caption = "Klant Id";
      this.colCustomerId.FieldName = "CustomerId";
      this.colCustomerId.MinWidth = 27;
      this.colCustomerId.Name = "colCustomerId";
      this.colCustomerId.Width = 100;
      // 
      // colNeedsInvoicing
      // 
      this.colNeedsInvoicing.FieldName = "NeedsInvoicing";
      this.colNeedsInvoicing.MinWidth = 27;
      this.colNeedsInvoicing.Name = "colNeedsInvoicing";
      this.colNeedsInvoicing.Width = 100;
      // 
      // colLoyaltyCardStateCOID
      // 
      this.colLoyaltyCardStateCOID.FieldName = "LoyaltyCardStateCOID";
      this.colLoyaltyCardStateCOID.MinWidth = 27;
      this.colLoyaltyCardStateCOID.Name = "colLoyaltyCardStateCOID";
      this.colLoyaltyCardStateCOID.Width = 100;
      // 
      // colLoyaltyCardStateCode
      // 
      this.colLoyaltyCardStateCode.FieldName = "LoyaltyCardStateCode";
      this.colLoyaltyCardStateCode.MinWidth = 27;
      this.colLoyaltyCardStateCode.Name = "colLoyaltyCardStateCode";
      this.colLoyaltyCardStateCode.Width = 100;
      // 
      // colLoyaltyCardState
      // 
      this.colLoyaltyCardState.FieldName = "LoyaltyCardState";
      this.colLoyaltyCardState.MinWidth = 27;
      this.colLoyaltyCardState.Name = "colLoyaltyCardState";
      this.colLoyaltyCardState.Width = 100;
      // 
      // colLoyaltyCardCollectDate
      // 
      this.colLoyaltyCardCollectDate.FieldName = "LoyaltyCardCollectDate";
      this.colLoyaltyCardCollectDate.MinWidth = 27;
      this.colLoyaltyCardCollectDate.Name = "colLoyaltyCardCollectDate";
      this.colLoyaltyCardCollectDate.Width = 100;
      // 
      // colLoyaltyCardPoints
      // 
      this.colLoyaltyCardPoints.FieldName = "LoyaltyCardPoints";
      this.colLoyaltyCardPoints.MinWidth = 27;
      this.colLoyaltyCardPoints.Name = "colLoyaltyCardPoints";
      this.colLoyaltyCardPoints.Width = 100;
      // 
      // colLoyaltyCardCollectSalesTransactionId
      // 
      this.colLoyaltyCardCollectSalesTransactionId.FieldName = "LoyaltyCardCollectSalesTransactionId";
      this.colLoyaltyCardCollectSalesTransactionId.MinWidth = 27;
      this.colLoyaltyCardCollectSalesTransactionId.Name = "colLoyaltyCardCollectSalesTransactionId";
      this.colLoyaltyCardCollectSalesTransactionId.Width = 100;
      // 
      // colTotalLines
      // 
      this.colTotalLines.Caption = "Aantal lijnen";
      this.colTotalLines.FieldName = "TotalLines";
      this.colTotalLines.MinWidth = 27;
      this.colTotalLines.Name = "colTotalLines";
      this.colTotalLines.Visible = true;
      this.colTotalLines.VisibleIndex = 3;
      this.colTotalLines.Width = 119;
      // 
      // colTotalPieces
      // 
      this.colTotalPieces.FieldName = "TotalPieces";
      this.colTotalPieces.MinWidth = 27;
      this.colTotalPieces.Name = "colTotalPieces";
      this.colTotalPieces.Width = 100;
      // 
      // colTotalAmount
      // 
      this.colTotalAmount.FieldName = "TotalAmount";
      this.colTotalAmount.MinWidth = 27;
      this.colTotalAmount.Name = "colTotalAmount";
      this.colTotalAmount.Width = 100;
      // 
      // colTotalDiscount
      // 
      this.colTotalDiscount.FieldName = "TotalDiscount";
      this.colTotalDiscount.MinWidth = 27;
      this.colTotalDiscount.Name = "colTotalDiscount";
      this.colTotalDiscount.Width = 100;
      // 
      // colTotalAmountNet
      // 
      this.colTotalAmountNet.FieldName = "TotalAmountNet";
      this.colTotalAmountNet.MinWidth = 27;
      this.colTotalAmountNet.Name = "colTotalAmountNet";
      this.colTotalAmountNet.Width = 100;
      // 
      // colTotalAmountNetRounded
      // 
      this.colTotalAmountNetRounded.Caption = "Totaal";
      this.colTotalAmountNetRounded.FieldName = "TotalAmountNetRounded";
      this.colTotalAmountNetRounded.MinWidth = 27;
      this.colTotalAmountNetRounded.Name = "colTotalAmountNetRounded";
      this.colTotalAmountNetRounded.Visible = true;
      this.colTotalAmountNetRounded.VisibleIndex = 2;
      this.colTotalAmountNetRounded.Width = 143;
      // 
      // colTotalPayed
      // 
      this.colTotalPayed.FieldName = "TotalPayed";
      this.colTotalPayed.MinWidth = 27;
      this.colTotalPayed.Name = "colTotalPayed";
      this.colTotalPayed.Width = 100;
      // 
      // colTotalRefund
      // 
      this.colTotalRefund.FieldName = "TotalRefund";
      this.colTotalRefund.MinWidth = 27;
      this.colTotalRefund.Name = "colTotalRefund";
      this.colTotalRefund.Width = 100;
      // 
      // colTotalDebt
      // 
      this.colTotalDebt.FieldName = "TotalDebt";
      this.colTotalDebt.MinWidth = 27;
      this.colTotalDebt.Name = "colTotalDebt";
      this.colTotalDebt.OptionsColumn.ReadOnly = true;
      this.colTotalDebt.Width = 100;
      // 
      // colRefundText
      // 
      this.colRefundText.FieldName = "RefundText";
      this.colRefundText.MinWidth = 27;
      this.colRefundText.Name = "colRefundText";
      this.colRefundText.Width = 100;
      // 
      // colTotalBalance
      //
      this.colTotalBalance.FieldName = "TotalBalance";
      this.colTotalBalance.MinWidth = 27;
      this.colTotalBalance.Name = "colTotalBalance";
      this.colTotalBalance.Width = 100;
      // 
      // colIsRefund
      // 
      this.colIsRefund.FieldName = "IsRefund";
      this.colIsRefund.MinWidth = 27;
      this.colIsRefund.Name = "colIsRefund";
      this.colIsRefund.OptionsColumn.ReadOnly = true;
      this.colIsRefund.Width = 100;
      // 
      // colLineDiscountMode
      // 
      this.colLineDiscountMode.FieldName = "LineDiscountMode";
      this.colLineDiscountMode.MinWidth = 27;
      this.colLineDiscountMode.Name = "colLineDiscountMode";
      this.colLineDiscountMode.Width = 100;
      // 
      // colGlobalDiscountMode
      // 
      this.colGlobalDiscountMode.FieldName = "GlobalDiscountMode";
      this.colGlobalDiscountMode.MinWidth = 27;
      this.colGlobalDiscountMode.Name = "colGlobalDiscountMode";
      this.colGlobalDiscountMode.Width = 100;
      // 
      // colCurrentCateringTable
      // 
      this.colCurrentCateringTable.FieldName = "CurrentCateringTable";
      this.colCurrentCateringTable.MinWidth = 27;
      this.colCurrentCateringTable.Name = "colCurrentCateringTable";
      this.colCurrentCateringTable.Width = 100;
      // 
      // colRefundMode
      // 
      this.colRefundMode.FieldName = "RefundMode";
      this.colRefundMode.MinWidth = 27;
      this.colRefundMode.Name = "colRefundMode";
      this.colRefundMode.Width = 100;
      // 
      // colLoyaltyCardGlobalDiscountAmount
      // 
      this.colLoyaltyCardGlobalDiscountAmount.FieldName = "LoyaltyCardGlobalDiscountAmount";
      this.colLoyaltyCardGlobalDiscountAmount.MinWidth = 27;
      this.colLoyaltyCardGlobalDiscountAmount.Name = "colLoyaltyCardGlobalDiscountAmount";
      this.colLoyaltyCardGlobalDiscountAmount.Width = 100;
      // 
      // colPosNumber
      // 
      this.colPosNumber.FieldName = "PosNumber";
      this.colPosNumber.MinWidth = 27;
      this.colPosNumber.Name = "colPosNumber";
      this.colPosNumber.Width = 100;
      // 
      // panelControl1
      // 
      this.panelControl1.Controls.Add(this.pictureEdit1);
      this.panelControl1.Dock = System.Windows.Forms.DockStyle.Right;
      this.panelControl1.Location = new System.Drawing.Point(589, 117);
      this.panelControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new System.Drawing.Size(417, 634);
      this.panelControl1.TabIndex = 2;
      // 
      // pictureEdit1
      // 
      this.pictureEdit1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureEdit1.Location = new System.Drawing.Point(2, 2);
      this.pictureEdit1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.pictureEdit1.Name = "pictureEdit1";
      this.pictureEdit1.Properties.PictureAlignment = System.Drawing.ContentAlignment.TopLeft;
      this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
      this.pictureEdit1.Size = new System.Drawing.Size(413, 630);
      this.pictureEdit1.TabIndex = 0;
      // 
      // SalesTransactionSearchForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1006, 751);
      this.Controls.Add(this.baseGridControl1);
      this.Controls.Add(this.panelControl1);
      this.Controls.Add(this.baseRibbon1);
      this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.Name = "SalesTransactionSearchForm";
      this.Text = "Opzoeken verkopen";
      this.Load += new System.EventHandler(this.SalesTransactionSearchForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.baseGridControl1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private Winforms.User_Controls.BaseRibbon baseRibbon1;
    private System.Windows.Forms.BindingSource bindingSource1;
    private Winforms.Controls.BaseGridControl baseGridControl1;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    private DevExpress.XtraGrid.Columns.GridColumn colSalesTransactionId;
    private DevExpress.XtraGrid.Columns.GridColumn colTransactionDateTime;
    private DevExpress.XtraGrid.Columns.GridColumn colTransactionStartedDateTime;
    private DevExpress.XtraGrid.Columns.GridColumn colTicketClosingUserId;
    private DevExpress.XtraGrid.Columns.GridColumn colClosingUser;
    private DevExpress.XtraGrid.Columns.GridColumn colSalesTransactionStateCOID;
    private DevExpress.XtraGrid.Columns.GridColumn colProcessed;
    private DevExpress.XtraGrid.Columns.GridColumn colSalesTicketNumber;
    private DevExpress.XtraGrid.Columns.GridColumn colPosVersionNumber;
    private DevExpress.XtraGrid.Columns.GridColumn colSalesInvoiceId;
    private DevExpress.XtraGrid.Columns.GridColumn colGlobalDiscountRate;
    private DevExpress.XtraGrid.Columns.GridColumn colGlobalDiscountAmount;
    private DevExpress.XtraGrid.Columns.GridColumn colCustomerId;
    private DevExpress.XtraGrid.Columns.GridColumn colNeedsInvoicing;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardStateCOID;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardStateCode;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardState;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardCollectDate;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardPoints;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardCollectSalesTransactionId;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalLines;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalPieces;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalAmount;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalDiscount;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalAmountNet;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalAmountNetRounded;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalPayed;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalRefund;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalDebt;
    private DevExpress.XtraGrid.Columns.GridColumn colRefundText;
    private DevExpress.XtraGrid.Columns.GridColumn colTotalBalance;
    private DevExpress.XtraGrid.Columns.GridColumn colIsRefund;
    private DevExpress.XtraGrid.Columns.GridColumn colLineDiscountMode;
    private DevExpress.XtraGrid.Columns.GridColumn colGlobalDiscountMode;
    private DevExpress.XtraGrid.Columns.GridColumn colCurrentCateringTable;
    private DevExpress.XtraGrid.Columns.GridColumn colRefundMode;
    private DevExpress.XtraGrid.Columns.GridColumn colLoyaltyCardGlobalDiscountAmount;
    private DevExpress.XtraGrid.Columns.GridColumn colPosNumber;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private Winforms.Controls.PictureEdit pictureEdit1;
  }
}
