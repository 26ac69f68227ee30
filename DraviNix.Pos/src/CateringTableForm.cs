/*
 * Shows the sales transaction's catering tables in the left grid and the detail lines of the
 * current table in the right grid, and moves one table's bill to another table. On load it saves
 * the open table, binds the list, applies the amount and quantity masks, and hides the transfer
 * controls in memo-ticket mode. The user picks a source and a destination with the buttons or by
 * double-clicking. The picks are held in two fields whose properties copy them into labels. A
 * transfer hands both picks to SalesTransactionBL, refreshes the grids, selects the destination
 * row and clears both picks.
 */
using log4net;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Winforms.Forms;
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DraviNix.Pos
{
    public partial class CateringTableForm : BaseForm
    {
        private readonly SalesTransactionBL salesTransactionBL;
        private CateringTable _sourceTable;
        private CateringTable _destinationTable;

        public CateringTableForm()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// Load reads salesTransactionBL with no null check, so the form needs an instance passed
        /// in here before it is shown.
        /// </summary>
        public CateringTableForm(SalesTransactionBL salesTransactionBL)
            : this()
        {
            this.salesTransactionBL = salesTransactionBL;
        }

        /// <summary>
        /// Assign through this property rather than _sourceTable so labelSource stays in step. A
        /// null value shows an empty label.
        /// </summary>
        private CateringTable sourceTable
        {
            get { return _sourceTable; }
            set
            {
                _sourceTable = value;
                labelSource.Text = _sourceTable != null ? _sourceTable.ToString() : "";
            }
        }

        private CateringTable destinationTable
        {
            get { return _destinationTable; }
            set
            {
                _destinationTable = value;
                labelDestination.Text = _destinationTable != null ? _destinationTable.ToString() : "";
            }
        }

        /// <summary>
        /// Null when the bound list is empty or has no current row. Every handler below checks for
        /// that before reading members.
        /// </summary>
        public CateringTable CurrentCateringTable
        {
            get { return (CateringTable)bindingSourceCateringTable.Current; }
        }

        private void CateringTableForm_Load(object sender, EventArgs e)
        {
            // When the transaction has a table open, it is saved before the table list is bound.
            if (salesTransactionBL.SalesTransaction.CurrentCateringTable != null)
                salesTransactionBL.SaveCateringTable();

            bindingSourceCateringTable.DataSource = salesTransactionBL.CateringTables;

            //Grid Column masks
            gridColumnTotalAllTables.DisplayFormat.FormatString = ParameterBL.MaskAmount;
            gridColumnTotalAllTables.DisplayFormat.FormatType = FormatType.Custom;
            gridColumnTotalAllTables.SummaryItem.DisplayFormat = "{0:" + ParameterBL.MaskAmount + "}";

            gridColumnQuantity.DisplayFormat.FormatString = ParameterBL.MaskQuantity;
            gridColumnQuantity.DisplayFormat.FormatType = FormatType.Custom;

            gridColumnPrice.DisplayFormat.FormatString = ParameterBL.MaskAmount;
            gridColumnPrice.DisplayFormat.FormatType = FormatType.Custom;

            gridColumnPrice.DisplayFormat.FormatString = ParameterBL.MaskAmount;

            gridColumnSubTotal.DisplayFormat.FormatType = FormatType.Custom;
            gridColumnSubTotal.DisplayFormat.FormatString = ParameterBL.MaskAmount;
            gridColumnSubTotal.SummaryItem.DisplayFormat = gridColumnTotalAllTables.SummaryItem.DisplayFormat;

            // Aanpassen layout voor het onderdeel memo's
            if (ParameterBL.CateringTableType == CateringTableTypes.MemoTicket)
            {
                Text = "Beheer memo tickets";
                // Memo tickets cannot be transferred, so the pick buttons and the transfer group
                // are hidden and only browsing remains.
                buttonSelectSource.Visible = false;
                buttonSelectDestination.Visible = false;
                groupControl1.Visible = false;
                labelTitleLeft.Text = "Actieve tickets";
                labelTitleRight.Text = "Detail";
                gridColumn3.Visible = false;
                gridColumn2.Width = 200;
                Height = 430;
            }

        }

        /// <summary>
        /// Like the view handler, this one checks the total and the id. Once a source is set, every
        /// double-click on another table replaces the destination.
        /// </summary>
        private void baseGridControl1_DoubleClick(object sender, EventArgs e)
        {
            if (sourceTable == null)
            {
                // Only a table with a total above zero can become the source, so a double-click on
                // an empty or zero-total table does nothing.
                if (CurrentCateringTable != null && CurrentCateringTable.TotalAmount > 0)
                    sourceTable = CurrentCateringTable;
            }
            else if (CurrentCateringTable == null || CurrentCateringTable.CateringTableId != sourceTable.CateringTableId)
                destinationTable = CurrentCateringTable;
        }

        private void buttonSelectSource_Click(object sender, EventArgs e)
        {
            // Unlike the double-click handlers, the buttons check neither the total nor the id. A
            // zero-total source, or a destination equal to the source, can therefore be picked
            // here.
            sourceTable = CurrentCateringTable;     
        }

        private void buttonSelectDestination_Click(object sender, EventArgs e)
        {
            destinationTable = CurrentCateringTable;  
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            sourceTable = null;
            destinationTable = null;
        }

        private void buttonTransferTable_Click(object sender, EventArgs e)
        {
            // Both picks must be set. Otherwise the transfer is refused with a message and the
            // picks are kept.
            if (sourceTable == null || destinationTable == null)
            {
                MessageBox.Show("'Van' en 'Naar' tafel moeten beide ingevuld zijn.");
                return;
            }

               ActionResult result = salesTransactionBL.TransferCateringTable(sourceTable, destinationTable);
               // An error is only shown. The refresh, the repositioning and the clearing below
               // still run whether or not the transfer succeeded.
               if (result.HasErrors)
                   MessageBox.Show(result.Message);

               gridViewCateringTable.RefreshData();
               // Moves the left grid to the destination row. That raises CurrentChanged, which
               // rebinds the right grid to the destination's detail lines.
               bindingSourceCateringTable.Position = bindingSourceCateringTable.IndexOf(destinationTable);
               sourceTable = null;
               destinationTable = null;
               gridViewTableDetail.RefreshData();


        }

        private void labelSource_Click(object sender, EventArgs e)
        {
            // Clicking the label jumps the left grid to the picked table, and through
            // CurrentChanged shows its details on the right.
            if (sourceTable != null)
                bindingSourceCateringTable.Position = bindingSourceCateringTable.IndexOf(sourceTable);
        }

        private void labelDestination_Click(object sender, EventArgs e)
        {
            if (destinationTable != null)
                bindingSourceCateringTable.Position = bindingSourceCateringTable.IndexOf(destinationTable);
        }

        private void bindingSourceCateringTableTop_CurrentChanged(object sender, System.EventArgs e)
        {
            // With no current row, the detail grid and the heading label are emptied instead of
            // rebinding.
            if (CurrentCateringTable == null)
            {
                bindingSourceTableDetail.DataSource = null;
                labelSelectedTable.Text = "";
                return;
            }

            bindingSourceTableDetail.DataSource = CurrentCateringTable.CateringTableSalesTransactionDetails;
            labelSelectedTable.Text = CurrentCateringTable.ToString();
        }

        private void gridViewCateringTable_DoubleClick(object sender, EventArgs e)
        {
            if (CurrentCateringTable == null)
                return;

            if (sourceTable == null)
            {
                if (CurrentCateringTable.TotalAmount > 0)
                    sourceTable = CurrentCateringTable;
            }
            else
            {
                // Unlike the grid-control handler, this one sets the destination only once. Later
                // double-clicks are ignored until Clear is pressed or a transfer resets both
                // picks.
                if (destinationTable == null)
                {
                    if (CurrentCateringTable.CateringTableId != sourceTable.CateringTableId)
                        destinationTable = CurrentCateringTable;
                }
            }
        }


    }
}
