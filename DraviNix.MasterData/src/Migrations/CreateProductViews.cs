/*
 * Builds the product reporting views in SQL Server as a single SQL script run during the upgrade.
 * Up first chooses one of two definitions for ProductCollectionView from the server version, then
 * appends the fixed definitions of the VAT, supplier, stock, price, attribute and barcode views
 * and of ProductView, and hands the whole text to one Sql call. Several views are filtered by rows
 * in Parameters, so their contents depend on which parameter values are set when they are queried,
 * not when they are created. ProductView gathers the other views into one row per product.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;

    public partial class CreateProductViews : DbMigration
    {
        /// <summary>
        /// Each helper view returns at most one row per product or per product pair:
        /// ProductStockView sums quantities per ProductId over stock rows whose DeleteCOID is 2001,
        /// ProductBarcodeView keeps the highest barcode by MAX, and ProductSupplierView keeps only
        /// the row with the lowest ProductSupplierId for each product and supplier. ProductVat
        /// matches ProductCountries.CountryId against the value of parameter 1041, and
        /// ProductPriceView matches the price list against parameter 3105. If such a parameter row
        /// is missing, the view is empty and the related ProductView columns are null.
        /// </summary>
        public override void Up()
        {
            // STRING_AGG exists only from SQL Server major version 14. Older servers build the
            // same Collections column with FOR XML PATH.
            decimal v = DraviNixMasterContext.GetDatabaseServerVersion();
            // Holds the first batch of the script. Both branches end with GO, so the other views
            // can be appended straight after it. Either form yields one row only for each product
            // that has at least one collection. In both, each description is cut to its first five
            // characters, so collections described as Summer and Winter give "Summe, Winte".
            string productCollectionViewSql;
      
            // A value of 14 or more takes the STRING_AGG branch. Any lower value, such as 13 or
            // 13.5, falls through to the FOR XML PATH form.
            if (v >= 14)
            {
                // GROUP BY ProductId folds all of a product's collection rows into one STRING_AGG
                // result, using ", " as the separator. Only the INNER JOIN rows take part, so a
                // link whose CollectionId has no matching Collections row is left out. A product
                // with no such rows gets no row here, and ProductView then shows null in
                // Collections.
                productCollectionViewSql = @"
create view [dbo].[ProductCollectionView] as
SELECT        ProductCollections.ProductId, STRING_AGG (substring(Collections.Description,1,5), ', ') as Collections
FROM            ProductCollections INNER JOIN
                         Collections ON ProductCollections.CollectionId = Collections.CollectionId
group by ProductCollections.ProductId
GO
";
            }
            else
            {
                // STUFF removes the first two characters, the leading ", ". For example ", Summe,
                // Winte" becomes "Summe, Winte". ISNULL turns a missing result into an empty
                // string.
                productCollectionViewSql = @"
create view [dbo].[ProductCollectionView] as
select prods.ProductId, Collections = isnull(stuff((
    SELECT ', ' + substring(Collections.Description, 1, 5)
        FROM ProductCollections pc INNER JOIN
            Collections ON Pc.CollectionId = Collections.CollectionId where pc.ProductID = prods.ProductId for xml path(''))
    , 1, 2, N'') , '')
from (select distinct ProductId from ProductCollections) prods
GO
";
            }

            // Each view is created in its own batch separated by GO, because CREATE VIEW must be
            // the only statement in its batch. ProductView comes last because it selects from all
            // the views before it, and a view can only be created after the views it references
            // exist.
            string sql = productCollectionViewSql + @"

create view [dbo].[ProductVat]
as
SELECT        ProductCountries.ProductId, Vats.VatCode, Vats.VatRate
FROM            ProductCountries INNER JOIN
                         Parameters ON ProductCountries.CountryId = Parameters.ParameterValue INNER JOIN
                         Vats ON ProductCountries.VatId = Vats.VatId
WHERE        (Parameters.ParameterID = 1041)
GO

CREATE VIEW [dbo].[ProductSupplierView]
AS
SELECT        dbo.ProductSuppliers.ProductId, dbo.ProductSuppliers.SupplierId, dbo.ProductSuppliers.SuppliersReference, dbo.Currencies.CurrencyCode, dbo.ProductSuppliers.Price1, dbo.ProductSuppliers.Discount1
FROM            dbo.ProductSuppliers INNER JOIN
                         dbo.Currencies ON dbo.ProductSuppliers.CurrencyId = dbo.Currencies.CurrencyId
WHERE        (dbo.ProductSuppliers.ProductSupplierId IN
                             (SELECT        MIN(ProductSupplierId) AS Expr1
                               FROM            dbo.ProductSuppliers AS ProductSuppliers_1
                               GROUP BY ProductId, SupplierId))
GO

CREATE VIEW [dbo].[ProductStockView]
AS
SELECT        ProductId, SUM(PurchaseOrderQuantity) AS PurchaseOrderQuantity, SUM(ReceivedQuantity) AS ReceivedQuantity, SUM(SalesOrderQuantity) AS SalesOrderQuantity, SUM(MiscInQuantity) AS MiscInQuantity, 
                         SUM(MiscOutQuantity) AS MiscOutQuantity, SUM(TransferInQuantity) AS TransferInQuantity, SUM(TransferOutQuantity) AS TransferOutQuantity, SUM(QuantityOnDeliveryNote) AS QuantityOnDeliveryNote, SUM(SentQuantity) 
                         AS SentQuantity
FROM            dbo.ProductStocks
WHERE        (DeleteCOID = 2001)
GROUP BY ProductId
GO

CREATE VIEW [dbo].[ProductPriceView]
AS
SELECT        dbo.PriceListProducts.ProductId, dbo.PriceListProducts.Price
FROM            dbo.PriceListProducts INNER JOIN
                         dbo.PriceLists ON dbo.PriceListProducts.PriceListId = dbo.PriceLists.PriceListId INNER JOIN
                         dbo.Parameters ON dbo.PriceLists.PriceListId = dbo.Parameters.ParameterValue
WHERE        (dbo.Parameters.ParameterID = 3105)
GO

CREATE VIEW [dbo].[ProductAttributeView]
AS
SELECT        dbo.ProductAttributes.ProductId, dbo.CustomAttributes.Description, ISNULL(dbo.CustomAttributeValues.Description, dbo.ProductAttributes.CustomAttributeValue2) AS AttributeValue, dbo.ProductAttributes.CustomAttributeId
FROM            dbo.ProductAttributes INNER JOIN
                         dbo.CustomAttributes ON dbo.ProductAttributes.CustomAttributeId = dbo.CustomAttributes.CustomAttributeId LEFT OUTER JOIN
                         dbo.CustomAttributeValues ON dbo.ProductAttributes.CustomAttributeValueId = dbo.CustomAttributeValues.CustomAttributeValueId AND dbo.CustomAttributes.CustomAttributeId = dbo.CustomAttributeValues.CustomAttributeId
GO

CREATE VIEW [dbo].[ProductBarcodeView]
AS
SELECT        ProductId, MAX(Barcode) AS Barcode
FROM            dbo.ProductBarcodes
GROUP BY ProductId
GO

CREATE VIEW [dbo].[ProductView]
AS
SELECT        dbo.Products.ProductId AS ProductViewId, dbo.ProductStockView.PurchaseOrderQuantity, dbo.ProductStockView.ReceivedQuantity, dbo.ProductStockView.SalesOrderQuantity, dbo.ProductStockView.MiscInQuantity, 
                         dbo.ProductStockView.MiscOutQuantity, dbo.ProductStockView.TransferInQuantity, dbo.ProductStockView.TransferOutQuantity, dbo.ProductStockView.QuantityOnDeliveryNote, dbo.ProductStockView.SentQuantity, 
                         dbo.ProductPriceView.Price, dbo.ProductCollectionView.Collections, ProductAttributeView_1.AttributeValue AS Attribute1Value, dbo.ProductBarcodeView.Barcode, ProductAttributeView_2.AttributeValue AS Attribute2Value, 
                         ProductAttributeView_3.AttributeValue AS Attribute3Value, ProductAttributeView_4.AttributeValue AS Attribute4Value, ProductAttributeView_5.AttributeValue AS Attribute5Value, ProductAttributeView_6.AttributeValue AS Size, 
                         dbo.ProductAttributeView.AttributeValue AS Color, dbo.ProductSupplierView.Price1 AS PurchasePrice, dbo.ProductSupplierView.Discount1 AS PurchaseDiscount, dbo.ProductSupplierView.CurrencyCode AS PurchaseCurrencyCode, 
                         dbo.ProductVat.VatCode, dbo.ProductVat.VatRate, dbo.ProductSupplierView.SuppliersReference
FROM            dbo.ProductSupplierView RIGHT OUTER JOIN
                         dbo.Products ON dbo.ProductSupplierView.ProductId = dbo.Products.ProductId AND dbo.ProductSupplierView.SupplierId = dbo.Products.SupplierId LEFT OUTER JOIN
                         dbo.ProductVat ON dbo.Products.ProductId = dbo.ProductVat.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_7 INNER JOIN
                         dbo.ProductAttributeView ON Parameters_7.ParameterValue = dbo.ProductAttributeView.CustomAttributeId AND Parameters_7.ParameterID = 2503 ON 
                         dbo.Products.ProductId = dbo.ProductAttributeView.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_6 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_6 ON Parameters_6.ParameterValue = ProductAttributeView_6.CustomAttributeId AND Parameters_6.ParameterID = 2502 ON 
                         dbo.Products.ProductId = ProductAttributeView_6.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_5 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_5 ON Parameters_5.ParameterValue = ProductAttributeView_5.CustomAttributeId AND Parameters_5.ParameterID = 2405 ON 
                         dbo.Products.ProductId = ProductAttributeView_5.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_4 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_4 ON Parameters_4.ParameterValue = ProductAttributeView_4.CustomAttributeId AND Parameters_4.ParameterID = 2404 ON 
                         dbo.Products.ProductId = ProductAttributeView_4.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_3 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_3 ON Parameters_3.ParameterValue = ProductAttributeView_3.CustomAttributeId AND Parameters_3.ParameterID = 2403 ON 
                         dbo.Products.ProductId = ProductAttributeView_3.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_2 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_2 ON Parameters_2.ParameterValue = ProductAttributeView_2.CustomAttributeId AND Parameters_2.ParameterID = 2402 ON 
                         dbo.Products.ProductId = ProductAttributeView_2.ProductId LEFT OUTER JOIN
                         dbo.ProductBarcodeView ON dbo.Products.ProductId = dbo.ProductBarcodeView.ProductId LEFT OUTER JOIN
                         dbo.Parameters AS Parameters_1 INNER JOIN
                         dbo.ProductAttributeView AS ProductAttributeView_1 ON Parameters_1.ParameterValue = ProductAttributeView_1.CustomAttributeId AND Parameters_1.ParameterID = 2401 ON 
                         dbo.Products.ProductId = ProductAttributeView_1.ProductId LEFT OUTER JOIN
                         dbo.ProductCollectionView ON dbo.Products.ProductId = dbo.ProductCollectionView.ProductId LEFT OUTER JOIN
                         dbo.ProductPriceView ON dbo.Products.ProductId = dbo.ProductPriceView.ProductId LEFT OUTER JOIN
                         dbo.ProductStockView ON dbo.Products.ProductId = dbo.ProductStockView.ProductId
GO
";
            // In ProductView every join hangs off Products as an outer join, so a product without
            // stock, price, barcode or attributes still appears once, with nulls. Each attribute
            // column is picked by the attribute id held in its own parameter (2401 to 2405, 2502,
            // 2503). The parameter join sits inside the outer join, so a missing parameter yields
            // null instead of dropping the product.
            Sql(sql);
        }
        
        /// <summary>
        /// Down is empty, so rolling back this migration leaves all the views in the database.
        /// </summary>
        public override void Down()
        {
        }
    }
}
