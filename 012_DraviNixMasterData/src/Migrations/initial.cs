namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Undoes the whole schema that this migration's Up creates, so running it empties the
        /// database of every table listed here and all rows in them. It runs in three phases in a
        /// fixed order: all foreign keys first, then all indexes, then all tables. Each phase has a
        /// reason. A table cannot be dropped while another table still holds a foreign key pointing
        /// at it. An index that backs a foreign key column cannot be removed while that constraint
        /// still exists. Every table, column and index name must match exactly what Up created. If
        /// a later migration renames or removes any of these objects, it has to be reverted before
        /// this one, or the matching call here fails.
        /// </summary>
        public override void Down()
        {
            // EF6 names each constraint from the dependent table, the column and the principal
            // table. For example, this call removes FK_dbo.Transfers_dbo.Codes_TransferStateCOID.
            // Transfers and TransferDetails are cleared first, but within this phase the order has
            // no effect on success. Once all foreign keys are gone, no constraint stops any table
            // from being dropped later.
            DropForeignKey("dbo.Transfers", "TransferStateCOID", "dbo.Codes");
            DropForeignKey("dbo.TransferDetails", "TransferId", "dbo.Transfers");
            DropForeignKey("dbo.Transfers", "ToWarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Transfers", "SentUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users");
            // ProductStockHistories points at Transfers, MiscStocks, Receptions, PurchaseOrders,
            // SalesTransactions, SalesOrders, Deliveries, Products, Warehouses and Codes. Every
            // one of those links must be dropped before the table is removed. Each link is dropped
            // where its principal table is handled, so they are spread across this block rather
            // than grouped together.
            DropForeignKey("dbo.ProductStockHistories", "TransferId", "dbo.Transfers");
            DropForeignKey("dbo.Transfers", "PreparedUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "FromWarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Transfers", "CreationUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users");
            DropForeignKey("dbo.TransferDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.MoneyStates", "MoneyId", "dbo.Moneys");
            DropForeignKey("dbo.MiscStockDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.MiscStockDetails", "MiscStockTypeId", "dbo.Lookups");
            DropForeignKey("dbo.MiscStocks", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStockHistories", "MiscStockId", "dbo.MiscStocks");
            DropForeignKey("dbo.MiscStocks", "MiscStockStateCOID", "dbo.Codes");
            DropForeignKey("dbo.MiscStockDetails", "MiscStockId", "dbo.MiscStocks");
            DropForeignKey("dbo.MiscStocks", "CreationUserId", "dbo.Users");
            DropForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users");
            DropForeignKey("dbo.LayoutProfileContainerButtons", "LayoutProfileContainerID", "dbo.LayoutProfileContainers");
            DropForeignKey("dbo.LayoutProfileContainers", "LayoutProfileID", "dbo.LayoutProfiles");
            DropForeignKey("dbo.CateringTables", "ShopId", "dbo.Warehouses");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "CateringTableId", "dbo.CateringTables");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.Products", "SalesStateCOID", "dbo.Codes");
            DropForeignKey("dbo.PurchaseOrderDetails", "Unit_CodeId", "dbo.Codes");
            DropForeignKey("dbo.ReceptionDetails", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.Receptions", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Receptions", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.Receptions", "ReceptionStateCOID", "dbo.Codes");
            DropForeignKey("dbo.ReceptionDetails", "ReceptionId", "dbo.Receptions");
            DropForeignKey("dbo.ProductStockHistories", "ReceptionId", "dbo.Receptions");
            DropForeignKey("dbo.ReceptionDetails", "PurchaseOrderDetailId", "dbo.PurchaseOrderDetails");
            DropForeignKey("dbo.ReceptionDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.PurchaseOrders", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.PurchaseOrders", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.PurchaseOrders", "PurchaseOrderStateCOID", "dbo.Codes");
            DropForeignKey("dbo.PurchaseOrderDetails", "PurchaseOrderId", "dbo.PurchaseOrders");
            DropForeignKey("dbo.ProductStockHistories", "PurchaseOrderId", "dbo.PurchaseOrders");
            // This column name, PurchaseOrder_PurchaseOrderId, and Delivery_DeliveryId below, must
            // be passed exactly as they exist in the database. The underscore form is how EF names
            // a key column it generates for a navigation property with no declared key property.
            DropForeignKey("dbo.DocumentHistories", "PurchaseOrder_PurchaseOrderId", "dbo.PurchaseOrders");
            DropForeignKey("dbo.PurchaseOrders", "BuyerId", "dbo.Users");
            DropForeignKey("dbo.PurchaseOrderDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "PurchaseCurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.ProductSuppliers", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.ProductSuppliers", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSuppliers", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.ProductStocks", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStocks", "ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "ProductStateCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductRelateds", "RelationTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductRelateds", "ProductId", "dbo.Products");
            // ProductRelateds, and ProductBoms below, link to Products twice, through the parent
            // and the child column. Both constraints must be dropped. If either one were left,
            // DropTable on Products would fail.
            DropForeignKey("dbo.ProductRelateds", "ChildProductId", "dbo.Products");
            DropForeignKey("dbo.ProductPictures", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductPictures", "PictureId", "dbo.Pictures");
            DropForeignKey("dbo.ProductPackagings", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductPackagings", "PackagingTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductLanguages", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductLanguages", "LanguageId", "dbo.Languages");
            DropForeignKey("dbo.ProductCountries", "VatId", "dbo.Vats");
            DropForeignKey("dbo.ProductCountries", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductCountries", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.ProductCollections", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductCollections", "CollectionId", "dbo.Collections");
            DropForeignKey("dbo.Products", "ProductCategoryId", "dbo.ProductCategories");
            DropForeignKey("dbo.ProductCategories", "ProductFamilyId", "dbo.ProductFamilies");
            DropForeignKey("dbo.ProductFamilies", "ProductDepartmentId", "dbo.ProductDepartments");
            DropForeignKey("dbo.ProductBoms", "ParentProductId", "dbo.Products");
            DropForeignKey("dbo.ProductBoms", "ChildProductId", "dbo.Products");
            DropForeignKey("dbo.ProductBarcodes", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductAttributes", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductAttributes", "CustomAttributeValueId", "dbo.CustomAttributeValues");
            DropForeignKey("dbo.ProductAttributes", "CustomAttributeId", "dbo.CustomAttributes");
            DropForeignKey("dbo.CustomAttributes", "VariableTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CustomAttributeValues", "CustomAttributeId", "dbo.CustomAttributes");
            DropForeignKey("dbo.Products", "ManufacturerId", "dbo.Companies");
            DropForeignKey("dbo.Products", "LabelTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.DeliveryDetails", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.DeliveryDetails", "SalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.DeliveryDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.DeliveryDetails", "DeliveryId", "dbo.Deliveries");
            DropForeignKey("dbo.Deliveries", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Deliveries", "PaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.DocumentHistories", "Delivery_DeliveryId", "dbo.Deliveries");
            DropForeignKey("dbo.DocumentHistories", "UserId", "dbo.Users");
            DropForeignKey("dbo.SalesInvoices", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.SalesInvoices", "SalesInvoiceTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.SalesInvoiceDetails", "VatId", "dbo.Vats");
            DropForeignKey("dbo.SalesInvoiceDetails", "Unit_CodeId", "dbo.Codes");
            DropForeignKey("dbo.SalesInvoiceDetails", "SalesOrderDetailId", "dbo.SalesOrderDetails");
            DropForeignKey("dbo.SalesOrderDetails", "Unit_CodeId", "dbo.Codes");
            DropForeignKey("dbo.SalesOrders", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.SalesOrders", "SalesContactId", "dbo.Users");
            DropForeignKey("dbo.SalesOrders", "SalesOrderTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.SalesOrders", "SalesOrderStateCOID", "dbo.Codes");
            // This is a self-reference from SalesOrders to SalesOrders. It must be removed before
            // DropTable("dbo.SalesOrders"), or SQL Server refuses to drop a table that is still
            // referenced by a foreign key, even its own.
            DropForeignKey("dbo.SalesOrders", "SalesOrdersSourceQuoteId", "dbo.SalesOrders");
            DropForeignKey("dbo.SalesOrderDetails", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.ProductStockHistories", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStockHistories", "StockTransactionTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductStockHistories", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.SalesTransactionDetails", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.SalesTransactionDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.SalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            DropForeignKey("dbo.SalesTransactions", "TicketClosingUserId", "dbo.Users");
            DropForeignKey("dbo.ProductStockHistories", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.ProductStockHistories", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductStockHistories", "DeliveryId", "dbo.Deliveries");
            DropForeignKey("dbo.SalesOrders", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.SalesOrders", "PaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.DocumentHistories", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.SalesOrders", "DeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.SalesOrders", "DeliveryAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesOrders", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.SalesOrderDetails", "SalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.SalesOrderDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.DeliveryDetails", "SalesOrderDetailId", "dbo.SalesOrderDetails");
            DropForeignKey("dbo.SalesInvoiceDetails", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProfitTypeId", "dbo.CostTypes");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.SalesInvoiceDetails", "DeliveryDetailId", "dbo.DeliveryDetails");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProfitCentreId", "dbo.CostCentres");
            DropForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.SalesInvoices", "PostalCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesInvoices", "PaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.SalesInvoices", "JournalId", "dbo.Journals");
            DropForeignKey("dbo.SalesInvoices", "InvoiceCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.DocumentHistories", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.SalesInvoices", "DeliveryCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesInvoices", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.SalesInvoices", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.DocumentHistories", "ExpeditionId", "dbo.Expeditions");
            DropForeignKey("dbo.Expeditions", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Pos", "ShopId", "dbo.Warehouses");
            DropForeignKey("dbo.Warehouses", "Language2Id", "dbo.Languages");
            DropForeignKey("dbo.Warehouses", "Language_LanguageId", "dbo.Languages");
            DropForeignKey("dbo.Warehouses", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Warehouses", "CompanyId", "dbo.Companies");
            DropForeignKey("dbo.Expeditions", "QualityCheckBy_UserId", "dbo.Users");
            DropForeignKey("dbo.Expeditions", "LoadedBy_UserId", "dbo.Users");
            DropForeignKey("dbo.Expeditions", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.Expeditions", "CompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.DocumentHistories", "DocumentActionCOID", "dbo.Codes");
            DropForeignKey("dbo.Deliveries", "DeliveryTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.Deliveries", "DeliveryStateCOID", "dbo.Codes");
            DropForeignKey("dbo.Deliveries", "DeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.Deliveries", "DeliveryAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.Deliveries", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.Companies", "LanguageId", "dbo.Languages");
            DropForeignKey("dbo.Companies", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.PriceListProducts", "VatId", "dbo.Vats");
            // This is a self-reference on Vats, through VatForTakeAwayId. It has to go before Vats
            // is dropped, for the same reason as the SalesOrders self-reference.
            DropForeignKey("dbo.Vats", "VatForTakeAwayId", "dbo.Vats");
            DropForeignKey("dbo.PriceListProducts", "ProductId", "dbo.Products");
            DropForeignKey("dbo.PriceListProducts", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.PriceLists", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.PriceLists", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Companies", "DefaultPaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.Companies", "DefaultDeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.Companies", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.Companies", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Countries", "CurrencyId", "dbo.Currencies");
            // CompanyAddresses has three separate links to Companies: Company_CompanyId1,
            // Company_CompanyId and AddressCompanyId. The trailing 1 is part of the real column
            // name and must stay as written.
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId1", "dbo.Companies");
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId", "dbo.Companies");
            DropForeignKey("dbo.CompanyAddresses", "AddressTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CompanyAddresses", "AddressCompanyId", "dbo.Companies");
            DropForeignKey("dbo.Products", "BuyerId", "dbo.Users");
            DropForeignKey("dbo.UserRoles", "Userid", "dbo.Users");
            DropForeignKey("dbo.UserRoles", "RoleId", "dbo.Roles");
            DropForeignKey("dbo.Products", "BomTypeForSalesCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "BomTypeForPurchaseCOID", "dbo.Codes");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            DropForeignKey("dbo.Journals", "BookYearId", "dbo.BookYears");
            // This is a self-reference on ApplicationMenus, which forms its parent and child tree.
            // It is the last constraint dropped before the index phase begins.
            DropForeignKey("dbo.ApplicationMenus", "ParentApplicationMenuId", "dbo.ApplicationMenus");
            DropForeignKey("dbo.ApplicationMenus", "ApplicationMenuTypeCOID", "dbo.Codes");
            // The index phase starts here. Passing a column array makes EF derive the index name
            // as IX_ followed by the column names joined with underscores. For example, new[] {
            // "ToWarehouseId" } targets IX_ToWarehouseId. If an index in the database was created
            // under any other name, this call fails.
            DropIndex("dbo.Transfers", new[] { "ToWarehouseId" });
            DropIndex("dbo.Transfers", new[] { "FromWarehouseId" });
            DropIndex("dbo.Transfers", new[] { "AcceptedUserId" });
            DropIndex("dbo.Transfers", new[] { "ReceivedUserId" });
            DropIndex("dbo.Transfers", new[] { "SentUserId" });
            DropIndex("dbo.Transfers", new[] { "PreparedUserId" });
            DropIndex("dbo.Transfers", new[] { "CreationUserId" });
            DropIndex("dbo.Transfers", new[] { "TransferStateCOID" });
            DropIndex("dbo.TransferDetails", new[] { "ProductId" });
            DropIndex("dbo.TransferDetails", new[] { "TransferId" });
            // This index is removed by its explicit name rather than by column list, because its
            // name does not follow the IX_ plus column pattern. The name string must match exactly
            // what Up gave it. The same applies to IX_CateringTableNumber further down.
            DropIndex("dbo.NextNumbers", "IX_GroupAndReference");
            DropIndex("dbo.MoneyStates", new[] { "MoneyId" });
            DropIndex("dbo.MiscStocks", new[] { "AcceptUserId" });
            DropIndex("dbo.MiscStocks", new[] { "CreationUserId" });
            DropIndex("dbo.MiscStocks", new[] { "WarehouseId" });
            DropIndex("dbo.MiscStocks", new[] { "MiscStockStateCOID" });
            DropIndex("dbo.MiscStockDetails", new[] { "MiscStockTypeId" });
            DropIndex("dbo.MiscStockDetails", new[] { "ProductId" });
            DropIndex("dbo.MiscStockDetails", new[] { "MiscStockId" });
            DropIndex("dbo.LayoutProfileContainers", new[] { "LayoutProfileID" });
            DropIndex("dbo.LayoutProfileContainerButtons", new[] { "LayoutProfileContainerID" });
            DropIndex("dbo.Receptions", new[] { "WarehouseId" });
            DropIndex("dbo.Receptions", new[] { "SupplierId" });
            DropIndex("dbo.Receptions", new[] { "ReceptionStateCOID" });
            DropIndex("dbo.ReceptionDetails", new[] { "UnitCOID" });
            DropIndex("dbo.ReceptionDetails", new[] { "ProductId" });
            DropIndex("dbo.ReceptionDetails", new[] { "PurchaseOrderDetailId" });
            DropIndex("dbo.ReceptionDetails", new[] { "ReceptionId" });
            DropIndex("dbo.PurchaseOrders", new[] { "BuyerId" });
            DropIndex("dbo.PurchaseOrders", new[] { "WarehouseId" });
            DropIndex("dbo.PurchaseOrders", new[] { "SupplierId" });
            DropIndex("dbo.PurchaseOrders", new[] { "PurchaseOrderStateCOID" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "Unit_CodeId" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "ProductId" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "PurchaseOrderId" });
            DropIndex("dbo.ProductSuppliers", new[] { "CurrencyId" });
            DropIndex("dbo.ProductSuppliers", new[] { "SupplierId" });
            DropIndex("dbo.ProductSuppliers", new[] { "ProductId" });
            DropIndex("dbo.ProductStocks", new[] { "WarehouseId" });
            DropIndex("dbo.ProductStocks", new[] { "ProductId" });
            DropIndex("dbo.ProductRelateds", new[] { "RelationTypeCOID" });
            DropIndex("dbo.ProductRelateds", new[] { "ChildProductId" });
            DropIndex("dbo.ProductRelateds", new[] { "ProductId" });
            DropIndex("dbo.ProductPictures", new[] { "PictureId" });
            DropIndex("dbo.ProductPictures", new[] { "ProductId" });
            DropIndex("dbo.ProductPackagings", new[] { "PackagingTypeCOID" });
            DropIndex("dbo.ProductPackagings", new[] { "ProductId" });
            DropIndex("dbo.ProductLanguages", new[] { "LanguageId" });
            DropIndex("dbo.ProductLanguages", new[] { "ProductId" });
            DropIndex("dbo.ProductCountries", new[] { "VatId" });
            DropIndex("dbo.ProductCountries", new[] { "CountryId" });
            DropIndex("dbo.ProductCountries", new[] { "ProductId" });
            DropIndex("dbo.ProductCollections", new[] { "ProductId" });
            DropIndex("dbo.ProductCollections", new[] { "CollectionId" });
            DropIndex("dbo.ProductFamilies", new[] { "ProductDepartmentId" });
            DropIndex("dbo.ProductCategories", new[] { "ProductFamilyId" });
            DropIndex("dbo.ProductBoms", new[] { "ChildProductId" });
            DropIndex("dbo.ProductBoms", new[] { "ParentProductId" });
            DropIndex("dbo.ProductBarcodes", new[] { "ProductId" });
            DropIndex("dbo.CustomAttributeValues", new[] { "CustomAttributeId" });
            DropIndex("dbo.CustomAttributes", new[] { "VariableTypeCOID" });
            DropIndex("dbo.ProductAttributes", new[] { "CustomAttributeValueId" });
            DropIndex("dbo.ProductAttributes", new[] { "CustomAttributeId" });
            DropIndex("dbo.ProductAttributes", new[] { "ProductId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "SalesTransactionId" });
            DropIndex("dbo.SalesTransactions", new[] { "TicketClosingUserId" });
            DropIndex("dbo.ProductStockHistories", new[] { "SalesTransactionId" });
            DropIndex("dbo.ProductStockHistories", new[] { "DeliveryId" });
            DropIndex("dbo.ProductStockHistories", new[] { "TransferId" });
            DropIndex("dbo.ProductStockHistories", new[] { "MiscStockId" });
            DropIndex("dbo.ProductStockHistories", new[] { "SalesOrderId" });
            DropIndex("dbo.ProductStockHistories", new[] { "ReceptionId" });
            DropIndex("dbo.ProductStockHistories", new[] { "PurchaseOrderId" });
            DropIndex("dbo.ProductStockHistories", new[] { "StockTransactionTypeCOID" });
            DropIndex("dbo.ProductStockHistories", new[] { "WarehouseId" });
            DropIndex("dbo.ProductStockHistories", new[] { "ProductId" });
            DropIndex("dbo.SalesOrders", new[] { "SalesContactId" });
            DropIndex("dbo.SalesOrders", new[] { "PaymentConditionId" });
            DropIndex("dbo.SalesOrders", new[] { "DeliveryConditionId" });
            DropIndex("dbo.SalesOrders", new[] { "PriceListId" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrdersSourceQuoteId" });
            DropIndex("dbo.SalesOrders", new[] { "WarehouseId" });
            DropIndex("dbo.SalesOrders", new[] { "DeliveryAddressId" });
            DropIndex("dbo.SalesOrders", new[] { "CustomerId" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrderStateCOID" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrderTypeCOID" });
            DropIndex("dbo.SalesOrderDetails", new[] { "Unit_CodeId" });
            DropIndex("dbo.SalesOrderDetails", new[] { "SalesDetailTypeCOID" });
            DropIndex("dbo.SalesOrderDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesOrderDetails", new[] { "SalesOrderId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "Unit_CodeId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProfitTypeId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProfitCentreId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "VatId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "SalesOrderDetailId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "DeliveryDetailId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "SalesInvoiceId" });
            DropIndex("dbo.SalesInvoices", new[] { "PaymentConditionId" });
            DropIndex("dbo.SalesInvoices", new[] { "CurrencyId" });
            DropIndex("dbo.SalesInvoices", new[] { "DeliveryCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "InvoiceCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "PostalCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "CustomerId" });
            DropIndex("dbo.SalesInvoices", new[] { "PriceListId" });
            DropIndex("dbo.SalesInvoices", new[] { "WarehouseId" });
            DropIndex("dbo.SalesInvoices", new[] { "JournalId" });
            DropIndex("dbo.SalesInvoices", new[] { "SalesInvoiceTypeCOID" });
            DropIndex("dbo.Pos", new[] { "ShopId" });
            DropIndex("dbo.Warehouses", new[] { "Language_LanguageId" });
            DropIndex("dbo.Warehouses", new[] { "CompanyId" });
            DropIndex("dbo.Warehouses", new[] { "Language2Id" });
            DropIndex("dbo.Warehouses", new[] { "CountryId" });
            // WarehouseCode, LanguageCode, CurrencyCode, CountryCode and ProductCode are indexes
            // on plain code columns, not on foreign keys. They are dropped by the same naming
            // convention as the others.
            DropIndex("dbo.Warehouses", new[] { "WarehouseCode" });
            DropIndex("dbo.Expeditions", new[] { "QualityCheckBy_UserId" });
            DropIndex("dbo.Expeditions", new[] { "LoadedBy_UserId" });
            DropIndex("dbo.Expeditions", new[] { "WarehouseId" });
            DropIndex("dbo.Expeditions", new[] { "CompanyAddressId" });
            DropIndex("dbo.Expeditions", new[] { "CustomerId" });
            DropIndex("dbo.DocumentHistories", new[] { "PurchaseOrder_PurchaseOrderId" });
            DropIndex("dbo.DocumentHistories", new[] { "Delivery_DeliveryId" });
            DropIndex("dbo.DocumentHistories", new[] { "DocumentActionCOID" });
            DropIndex("dbo.DocumentHistories", new[] { "SalesInvoiceId" });
            DropIndex("dbo.DocumentHistories", new[] { "ExpeditionId" });
            DropIndex("dbo.DocumentHistories", new[] { "SalesOrderId" });
            DropIndex("dbo.DocumentHistories", new[] { "UserId" });
            DropIndex("dbo.Languages", new[] { "LanguageCode" });
            DropIndex("dbo.Vats", new[] { "VatForTakeAwayId" });
            DropIndex("dbo.PriceListProducts", new[] { "VatId" });
            DropIndex("dbo.PriceListProducts", new[] { "ProductId" });
            DropIndex("dbo.PriceListProducts", new[] { "PriceListId" });
            DropIndex("dbo.PriceLists", new[] { "CountryId" });
            DropIndex("dbo.PriceLists", new[] { "CurrencyId" });
            DropIndex("dbo.Currencies", new[] { "CurrencyCode" });
            DropIndex("dbo.Countries", new[] { "CurrencyId" });
            DropIndex("dbo.Countries", new[] { "CountryCode" });
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId1" });
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId" });
            DropIndex("dbo.CompanyAddresses", new[] { "AddressCompanyId" });
            DropIndex("dbo.CompanyAddresses", new[] { "AddressTypeCOID" });
            DropIndex("dbo.Companies", new[] { "PriceListId" });
            DropIndex("dbo.Companies", new[] { "DefaultPaymentConditionId" });
            DropIndex("dbo.Companies", new[] { "DefaultDeliveryConditionId" });
            DropIndex("dbo.Companies", new[] { "LanguageId" });
            DropIndex("dbo.Companies", new[] { "CurrencyId" });
            DropIndex("dbo.Companies", new[] { "CountryId" });
            DropIndex("dbo.Deliveries", new[] { "PaymentConditionId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryConditionId" });
            DropIndex("dbo.Deliveries", new[] { "WarehouseId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryAddressId" });
            DropIndex("dbo.Deliveries", new[] { "CustomerId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryStateCOID" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryTypeCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "UnitCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "SalesDetailTypeCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "ProductId" });
            DropIndex("dbo.DeliveryDetails", new[] { "SalesOrderDetailId" });
            DropIndex("dbo.DeliveryDetails", new[] { "DeliveryId" });
            DropIndex("dbo.UserRoles", new[] { "RoleId" });
            DropIndex("dbo.UserRoles", new[] { "Userid" });
            DropIndex("dbo.Products", new[] { "BomTypeForSalesCOID" });
            DropIndex("dbo.Products", new[] { "BomTypeForPurchaseCOID" });
            DropIndex("dbo.Products", new[] { "BuyerId" });
            DropIndex("dbo.Products", new[] { "PurchaseCurrencyId" });
            DropIndex("dbo.Products", new[] { "ManufacturerId" });
            DropIndex("dbo.Products", new[] { "SupplierId" });
            DropIndex("dbo.Products", new[] { "LabelTypeCOID" });
            DropIndex("dbo.Products", new[] { "SalesStateCOID" });
            DropIndex("dbo.Products", new[] { "UnitCOID" });
            DropIndex("dbo.Products", new[] { "ProductCategoryId" });
            DropIndex("dbo.Products", new[] { "ProductStateCOID" });
            DropIndex("dbo.Products", new[] { "ProductCode" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "CateringTableId" });
            // This is the second index removed by explicit name rather than derived from columns.
            DropIndex("dbo.CateringTables", "IX_CateringTableNumber");
            DropIndex("dbo.Journals", new[] { "BookYearId" });
            DropIndex("dbo.ApplicationMenus", new[] { "ApplicationMenuTypeCOID" });
            DropIndex("dbo.ApplicationMenus", new[] { "ParentApplicationMenuId" });
            // The table phase starts here. By this point no foreign key remains between any of
            // these tables, so the order of the DropTable calls does not matter for success. Some
            // tables, such as Parameters, EntityImporteds, Brands and AuditTrails, have no
            // constraint or index removed above. They are simply dropped along with their data.
            DropTable("dbo.Transfers");
            DropTable("dbo.TransferDetails");
            DropTable("dbo.Parameters");
            DropTable("dbo.NextNumbers");
            DropTable("dbo.MoneyStates");
            DropTable("dbo.Moneys");
            DropTable("dbo.MiscStocks");
            DropTable("dbo.MiscStockDetails");
            DropTable("dbo.Lookups");
            DropTable("dbo.LayoutProfiles");
            DropTable("dbo.LayoutProfileContainers");
            DropTable("dbo.LayoutProfileContainerButtons");
            DropTable("dbo.EntityImporteds");
            DropTable("dbo.Receptions");
            DropTable("dbo.ReceptionDetails");
            DropTable("dbo.PurchaseOrders");
            DropTable("dbo.PurchaseOrderDetails");
            DropTable("dbo.ProductSuppliers");
            DropTable("dbo.ProductStocks");
            DropTable("dbo.ProductRelateds");
            DropTable("dbo.Pictures");
            DropTable("dbo.ProductPictures");
            DropTable("dbo.ProductPackagings");
            DropTable("dbo.ProductLanguages");
            DropTable("dbo.ProductCountries");
            DropTable("dbo.Collections");
            DropTable("dbo.ProductCollections");
            DropTable("dbo.ProductDepartments");
            DropTable("dbo.ProductFamilies");
            DropTable("dbo.ProductCategories");
            DropTable("dbo.ProductBoms");
            DropTable("dbo.ProductBarcodes");
            DropTable("dbo.CustomAttributeValues");
            DropTable("dbo.CustomAttributes");
            DropTable("dbo.ProductAttributes");
            DropTable("dbo.SalesTransactionDetails");
            DropTable("dbo.SalesTransactions");
            DropTable("dbo.ProductStockHistories");
            DropTable("dbo.SalesOrders");
            DropTable("dbo.SalesOrderDetails");
            DropTable("dbo.CostTypes");
            DropTable("dbo.CostCentres");
            DropTable("dbo.SalesInvoiceDetails");
            DropTable("dbo.SalesInvoices");
            DropTable("dbo.Pos");
            DropTable("dbo.Warehouses");
            DropTable("dbo.Expeditions");
            DropTable("dbo.DocumentHistories");
            DropTable("dbo.Languages");
            DropTable("dbo.Vats");
            DropTable("dbo.PriceListProducts");
            DropTable("dbo.PriceLists");
            DropTable("dbo.PaymentConditions");
            DropTable("dbo.DeliveryConditions");
            DropTable("dbo.Currencies");
            DropTable("dbo.Countries");
            DropTable("dbo.CompanyAddresses");
            DropTable("dbo.Companies");
            DropTable("dbo.Deliveries");
            DropTable("dbo.DeliveryDetails");
            DropTable("dbo.Roles");
            DropTable("dbo.UserRoles");
            DropTable("dbo.Users");
            DropTable("dbo.Products");
            DropTable("dbo.PaymentMethods");
            DropTable("dbo.CateringTableSalesTransactionDetails");
            DropTable("dbo.CateringTables");
            DropTable("dbo.Brands");
            DropTable("dbo.Journals");
            DropTable("dbo.BookYears");
            DropTable("dbo.AuditTrails");
            // Codes is the principal for the many columns ending in COID. It can only be dropped
            // this late because every one of those constraints was removed in the first phase.
            DropTable("dbo.Codes");
            DropTable("dbo.ApplicationMenus");
        }
    }
}
