/*
 * Loading the form and each change of the filter text call loadProducts, which rebuilds the list
 * and selects its first row. The select button has DialogResult OK and is the AcceptButton, so
 * Enter, a click on it or a double-click on a row closes the dialog with OK. SelectedProduct then
 * returns the ProductDto kept in the Tag of the selected row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.Winforms.Forms;

namespace DraviNix.Pos
{
    /// <summary>
    /// Picks a product from Product.SearchCache: the typed text filters the list on product code
    /// and description; the caller opens it as a dialog and reads SelectedProduct once
    /// DialogResult is OK.
    /// </summary>
    [Description("Artikel zoeken")]
    public class ProductSearchForm : BaseForm
    {
        private TextBox textBoxFilter;
        private ListView listViewProducts;
        private Button buttonSelect;
        private Button buttonCancel;
        private IContainer components = null;

        public ProductSearchForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when no row is selected or the Tag is not a ProductDto.
        /// </summary>
        public ProductDto SelectedProduct => this.listViewProducts.SelectedItems.Cast<ListViewItem>().FirstOrDefault()?.Tag as ProductDto;

        private void ProductSearchForm_Load(object sender, EventArgs e)
        {
            this.loadProducts();
        }

        private void textBoxFilter_TextChanged(object sender, EventArgs e)
        {
            this.loadProducts();
        }

        /// <summary>
        /// Lists the products whose code or description holds the filter, the first one selected.
        /// </summary>
        private void loadProducts()
        {
            // Both sides are lower-cased, so the match ignores case. An empty filter matches every
            // product that has a code or a description, since Contains("") is true.
            string filter = this.textBoxFilter.Text.Trim().ToLower();
            // The query runs again over the whole cache on every keystroke.
            var products = Product.SearchCache.Entities
                .Where(p => (p.ProductCode?.ToLower().Contains(filter) ?? false) || (p.Description?.ToLower().Contains(filter) ?? false))
                .OrderBy(p => p.Description);

            this.listViewProducts.BeginUpdate();
            this.listViewProducts.Items.Clear();
            foreach (var product in products)
            {
                // The ProductDto is kept in the Tag so SelectedProduct can return it.
                this.listViewProducts.Items.Add(new ListViewItem(new[] { product.ProductCode, product.Description, product.Price.ToString(ParameterBL.MaskAmount) }) { Tag = product });
            }

            if (this.listViewProducts.Items.Count > 0)
            {
                // The top match is selected, so Enter picks it without touching the list.
                this.listViewProducts.Items[0].Selected = true;
            }

            this.listViewProducts.EndUpdate();
        }

        private void listViewProducts_DoubleClick(object sender, EventArgs e)
        {
            // PerformClick closes the dialog with buttonSelect's DialogResult OK, just as a click
            // on the button does.
            this.buttonSelect.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter and Esc map to the select and cancel buttons through AcceptButton and
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            var font = new Font("Tahoma", 14F);
            this.textBoxFilter = new TextBox();
            this.listViewProducts = new ListView();
            this.buttonSelect = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            // textBoxFilter
            this.textBoxFilter.Font = font;
            this.textBoxFilter.Location = new Point(12, 12);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new Size(560, 30);
            this.textBoxFilter.TextChanged += new EventHandler(this.textBoxFilter_TextChanged);

            // listViewProducts
            this.listViewProducts.Font = font;
            this.listViewProducts.FullRowSelect = true;
            this.listViewProducts.HideSelection = false;
            this.listViewProducts.Location = new Point(12, 50);
            this.listViewProducts.MultiSelect = false;
            this.listViewProducts.Name = "listViewProducts";
            this.listViewProducts.Size = new Size(560, 340);
            this.listViewProducts.View = View.Details;
            this.listViewProducts.Columns.Add("Code", 100);
            this.listViewProducts.Columns.Add("Omschrijving", 340);
            this.listViewProducts.Columns.Add("Prijs", 90, HorizontalAlignment.Right);
            this.listViewProducts.DoubleClick += new EventHandler(this.listViewProducts_DoubleClick);

            // buttonSelect
            this.buttonSelect.DialogResult = DialogResult.OK;
            this.buttonSelect.Location = new Point(372, 400);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new Size(94, 30);
            this.buttonSelect.Text = "Selecteer";

            // buttonCancel
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(478, 400);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(94, 30);
            this.buttonCancel.Text = "Annuleren";

            // ProductSearchForm
            this.AcceptButton = this.buttonSelect;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(584, 442);
            this.Controls.Add(this.textBoxFilter);
            this.Controls.Add(this.listViewProducts);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProductSearchForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Artikel zoeken";
            this.Load += new EventHandler(this.ProductSearchForm_Load);
            this.ResumeLayout(false);
        }
    }
}
