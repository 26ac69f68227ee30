/*
 * Fills a FunctionPanel with buttons described by a layout profile container. The first
 * ApplyLayoutProfileToPanel picks the active container and its active buttons, optionally within a
 * column window, and the second walks those buttons and dispatches each one by its source. Single
 * buttons go through AddSingleButton, which works out a caption, a background color and an image.
 * Product-source buttons expand, through AddItemRangeToPanel, into a grid of every sellable,
 * active product of the chosen brand, category, family or department, or of all items.
 * LayoutProfile and LocalContext must be set before a call; MasterContext is opened and disposed
 * around each layout pass and is usable only inside it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Winforms;
using DraviNix.Winforms.User_Controls;
using LayoutProfile = DraviNix.Data.LayoutProfile;
using Picture = DraviNix.Data.Picture;
using Product = DraviNix.Data.Product;

namespace DraviNix.Pos
{
    public class LayoutProfilePanel
    {
        public LayoutProfilePanel()
        {
        }

        public LayoutProfilePanel(DraviNixContext LocalContext)
        {
            this.LocalContext = LocalContext;
        }

        /// <summary>
        /// Local database context used for product, payment method, catering table and picture
        /// lookups; the parameterless constructor leaves it null, so it must be assigned before a
        /// layout is applied.
        /// </summary>
        public DraviNixContext LocalContext { get; set; }

        /// <summary>
        /// Opened at the start of the container-based ApplyLayoutProfileToPanel and disposed at its
        /// end; AddSingleButton reads customers through it, so it can only be used during that
        /// pass.
        /// </summary>
        public DraviNixMasterContext MasterContext { get; set; }

        /// <summary>
        /// Must be set before the container-id overload is called, because that overload searches
        /// its LayoutProfileContainers.
        /// </summary>
        public LayoutProfile LayoutProfile { get; set; }

        /// <summary>
        /// Looks up the container by id. When FromX is given, only an eleven-column window starting
        /// at FromX is shown and the panel is cleared first; without FromX every active button is
        /// shown and the panel is not cleared.
        /// </summary>
        public void ApplyLayoutProfileToPanel(FunctionPanel functionPanel, int SelectedContainerId, int? FromX = null)
        {
            var container = this.LayoutProfile.LayoutProfileContainers.FirstOrDefault(lpc => lpc.ContainerID == SelectedContainerId && lpc.DeleteCOID == (int)DeleteStates.Active);

            // An unknown or deleted container id leaves the panel untouched.
            if (container == null)
            {
                return;
            }

            // Example: FromX 20 gives ToX 30, so buttons with XPosition 20 through 30 inclusive
            // are kept; without FromX the range is 0 to int.MaxValue.
            int ToX = FromX.HasValue ? FromX.Value + 10 : int.MaxValue;

            var containerButtons = container.LayoutProfileContainerButtons.Where(lpcb => lpcb.DeleteCOID == (int)DeleteStates.Active && lpcb.XPosition >= (FromX ?? 0) && lpcb.XPosition <= ToX);

            if (FromX.HasValue)
            {
                functionPanel.Clear();
            }

            // FromX becomes the leftmost position, so in the example above a button at XPosition
            // 20 is drawn at panel column 0.
            this.ApplyLayoutProfileToPanel(functionPanel, container, containerButtons, FromX ?? 0);
        }

        /// <summary>
        /// Builds the panel from the given buttons and shifts every X left by
        /// MostLeftButtonXPosition; a button whose source matches none of the cases below is
        /// skipped.
        /// </summary>
        public void ApplyLayoutProfileToPanel(FunctionPanel functionPanel, ILayoutProfileContainer layoutProfileContainer, IEnumerable<ILayoutProfileContainerButton> ContainerButtons, int MostLeftButtonXPosition)
        {
            // Create master context
            this.MasterContext = new DraviNixMasterContext();

            // The grid size and margin come from the container and are set before any button is
            // placed.
            functionPanel.GridSize = layoutProfileContainer.GridSize;
            functionPanel.GridMargin = layoutProfileContainer.GridMargin;

            functionPanel.IsHorizontalScrollVisible = false;
            functionPanel.IsVerticalScrollVisible = false;

            // Layout is suspended while buttons are added, so the panel lays itself out once at
            // ResumeLayout.
            functionPanel.SuspendLayout();

            foreach (var containerButton in ContainerButtons)
            {
                switch (containerButton.LayoutProfileContainerButtonSource)
                {
                    case (int)LayoutProfileContainerButtonSources.SingleButton:
                        this.AddSingleButton(functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.ProductBrand:
                        // For this source EntityID holds the brand id; ToList materializes the
                        // products so that AddItemRangeToPanel can sort them and lay them out.
                        var brandId = Convert.ToInt32(containerButton.EntityID);
                        var brandVisibleProducts = this.LocalContext.Products.Where(i => i.BrandId == brandId && i.SalesStateCOID == (int)SalesStates.AllowSales && i.DeleteCOID == (int)DeleteStates.Active).ToList();

                        this.AddItemRangeToPanel(brandVisibleProducts, functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.ProductCategory:
                        var productCategoryId = Convert.ToInt32(containerButton.EntityID);
                        var categoryVisibleProducts = this.LocalContext.Products.Where(i => i.ProductCategoryId == productCategoryId && i.SalesStateCOID == (int)SalesStates.AllowSales && i.DeleteCOID == (int)DeleteStates.Active).ToList();

                        this.AddItemRangeToPanel(categoryVisibleProducts, functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.ProductFamily:
                        var productFamilyId = Convert.ToInt32(containerButton.EntityID);
                        // The family is reached through the product's category, and in the next
                        // case the department is reached through the category's family.
                        var familyVisibleProducts = this.LocalContext.Products.Where(i => i.ProductCategory.ProductFamilyId == productFamilyId && i.SalesStateCOID == (int)SalesStates.AllowSales && i.DeleteCOID == (int)DeleteStates.Active).ToList();

                        this.AddItemRangeToPanel(familyVisibleProducts, functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.ProductDepartment:
                        var productDepartmentId = Convert.ToInt32(containerButton.EntityID);
                        var departmentVisibleProducts = this.LocalContext.Products.Where(i => i.ProductCategory.ProductFamily.ProductDepartmentId == productDepartmentId && i.SalesStateCOID == (int)SalesStates.AllowSales && i.DeleteCOID == (int)DeleteStates.Active).ToList();

                        this.AddItemRangeToPanel(departmentVisibleProducts, functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.AllItems:
                        var allVisibleProducts = this.LocalContext.Products.Where(i => i.SalesStateCOID == (int)SalesStates.AllowSales && i.DeleteCOID == (int)DeleteStates.Active).ToList();

                        this.AddItemRangeToPanel(allVisibleProducts, functionPanel, containerButton, MostLeftButtonXPosition);
                        break;
                    case (int)LayoutProfileContainerButtonSources.ScaleDisplay:
                        functionPanel.AddScaleDisplay(X: containerButton.XPosition - MostLeftButtonXPosition, Y: containerButton.YPosition, HorizontalScale: containerButton.HorizontalScale, VerticalScale: containerButton.VerticalScale, BackColor: containerButton.BackColor);
                        break;
                }
            }

            functionPanel.ResumeLayout();

            this.MasterContext.Dispose();
        }

        /// <summary>
        /// Lays products out in description order, left to right from the button's position, in
        /// cells of HorizontalScale by VerticalScale. It starts a new row when X reaches XPosition
        /// plus NumberOfColumns. Example: XPosition 2, HorizontalScale 2, VerticalScale 1 and 6
        /// columns place items at X 2, 4 and 6, and the fourth wraps to X 2 on the next row. Each X
        /// is then shifted by MostLeftButtonXPosition. An empty list adds nothing.
        /// </summary>
        private void AddItemRangeToPanel(List<Product> products, FunctionPanel functionPanel, ILayoutProfileContainerButton containerButton, int MostLeftButtonXPosition)
        {
            int X = containerButton.XPosition;
            int Y = containerButton.YPosition;

            foreach (var item in products.OrderBy(i => i.Description))
            {
                if (X >= containerButton.XPosition + functionPanel.NumberOfColumns)
                {
                    X = containerButton.XPosition;
                    Y += containerButton.VerticalScale;
                }

                this.AddItem(functionPanel, item, X - MostLeftButtonXPosition, Y, containerButton.HorizontalScale, containerButton.VerticalScale, containerButton.BackColor);
                X += containerButton.HorizontalScale;
            }
        }

        /// <summary>
        /// Adds one action button. A null ButtonType adds nothing; otherwise the caption is the
        /// configured Description or, when that is empty, a name looked up from the entity the
        /// button refers to.
        /// </summary>
        private void AddSingleButton(FunctionPanel functionPanel, ILayoutProfileContainerButton containerButton, int MostLeftButtonXPosition)
        {
            if (containerButton.ButtonType == null)
            {
                return;
            }

            Image image = null;
            var text = containerButton.Description;

            if (string.IsNullOrEmpty(text))
            {
                // Fallback captions come from a product by code, a payment method by id, a
                // customer from the master database or a catering table by number; for products,
                // payments and tables a failed lookup leaves the caption empty.
                switch ((SalesActions)containerButton.ButtonType)
                {
                    case SalesActions.Product: // SalesActions.Product
                        var product = this.LocalContext.Products.FirstOrDefault(i => i.ProductCode == containerButton.EntityID);

                        if (product != null)
                        {
                            text = product.Description;
                        }

                        break;
                    case SalesActions.Payment: // SalesActions.Payment
                        var paymentMethodId = Convert.ToInt32(containerButton.EntityID);
                        var paymentMethod = this.LocalContext.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodId == paymentMethodId);

                        if (paymentMethod != null)
                        {
                            text = paymentMethod.Description;
                        }

                        break;
                    case SalesActions.Customer:
                        var customerId = Convert.ToInt32(containerButton.EntityID);
                        try
                        {
                            var customer = this.MasterContext.Companies.FirstOrDefault(c => c.CompanyId == customerId);
                            // A missing customer, or any failure while reading the master
                            // database, gives the caption "?" so the button is still created.
                            text = customer?.DisplayName ?? "?";
                        }
                        catch (Exception ex)
                        {
                            text = "?";
                        }

                        break;
                    case SalesActions.SelectTable:
                        var cateringTableNumber = Convert.ToInt32(containerButton.EntityID);

                        var cateringTable = this.LocalContext.CateringTables.FirstOrDefault(ct => ct.CateringTableNumber == cateringTableNumber);

                        if (cateringTable != null)
                        {
                            // A table without a description shows its number, so table 5 becomes
                            // "Tafel 5".
                            text = string.IsNullOrEmpty(cateringTable.Description) ? $"Tafel {cateringTable.CateringTableNumber}" : cateringTable.Description;
                        }

                        break;
                    default:
                        // Any other action uses its enum member name as the caption.
                        text = Enum.GetName(typeof(SalesActions), containerButton.ButtonType);
                        break;
                }
            }

            // Background color
            Color color = Color.Empty;

            // BackGroundColor is first tried as a KnownColor name such as "Red"; anything else is
            // read as a hex color with a '#' added in front, so "FF8000" becomes "#FF8000". Null
            // leaves Color.Empty.
            if (containerButton.BackGroundColor != null)
            {
                KnownColor knownColor = 0;

                if (Enum.TryParse<KnownColor>(containerButton.BackGroundColor, out knownColor))
                {
                    color = Color.FromKnownColor(knownColor);
                }
                else
                {
                    color = System.Drawing.ColorTranslator.FromHtml("#" + containerButton.BackGroundColor);
                }
            }

            switch (containerButton.ImageSource)
            {
                // ImageUri holds either a numeric picture id or, when it does not parse or is 0, a
                // picture description; "12" looks up PictureId 12, while "logo" is matched by
                // description.
                case (int)ImageSources.ButtonDefinition: // Database
                    int pictureId = 0;
                    int.TryParse(containerButton.ImageUri, out pictureId);
                    Picture picture = null;

                    if (pictureId != 0)
                    {
                        picture = this.LocalContext.Pictures.FirstOrDefault(p => p.PictureId == pictureId);
                    }
                    else if (!string.IsNullOrEmpty(containerButton.ImageUri))
                    {
                        picture = this.LocalContext.Pictures.FirstOrDefault(p => p.Description == containerButton.ImageUri);
                    }

                    if (picture != null)
                    {
                        MemoryStream pictureMemoryStream = new MemoryStream(picture.PictureData);
                        image = Image.FromStream(pictureMemoryStream);
                    }

                    break;
                // This source loads no image, so the button gets a null image.
                case (int)ImageSources.FromItem: // Execution assembly
                    break;
                case (int)ImageSources.FromUri: // File
                    // A missing or unreadable file is ignored, and the button is added without an
                    // image.
                    try
                    {
                        image = Image.FromFile(containerButton.ImageUri);
                    }
                    catch
                    {
                    }

                    break;
            }

            // The position is shifted by MostLeftButtonXPosition, the same as product items, so
            // windowed layouts start at column 0.
            functionPanel.AddButton(X: containerButton.XPosition - MostLeftButtonXPosition, Y: containerButton.YPosition, HorizontalScale: containerButton.HorizontalScale, VerticalScale: containerButton.VerticalScale, text, (SalesActions)containerButton.ButtonType, containerButton.EntityID, BackGroundColor: color, ForegroundColor: null, image);
        }

        /// <summary>
        /// Passes the product code as the item key and the description as its caption.
        /// </summary>
        private void AddItem(FunctionPanel functionPanel, Product SelectedProduct, int X, int Y, int HorizonatalScale, int VerticalScale, Color? BackGoundColor = null)
        {
            functionPanel.AddItem(SelectedProduct.ProductCode, SelectedProduct.Description, X, Y, HorizonatalScale, VerticalScale, BackGoundColor);
        }
    }
}
