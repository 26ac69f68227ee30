using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Spatial;
using System.Resources;
using System.Runtime.CompilerServices;

namespace DraviNix.MasterData.Migrations {
	public sealed partial class initial : DbMigration, IMigrationMetadata {
		
		private sealed partial class CachedColumnFactories {
			internal object BuildWideColumnSet(ColumnBuilder c) {
				return new {
					Id = c.Int(nullable: false, identity: true),
					BrandId = c.Int(nullable: false),
					ModelId = c.Int(nullable: false),
					Code = c.String(maxLength: 20),
					UnitId = c.Int(nullable: false),
					GST = c.Decimal(precision: 18, scale: 2),
					PurchasePrice = c.Decimal(precision: 18, scale: 2),
					CostPrice = c.Decimal(nullable: false, precision: 18, scale: 2),
					SellingPrice = c.Decimal(precision: 18, scale: 2),
					WholeSalePrice = c.Decimal(precision: 18, scale: 2),
					MRP = c.Decimal(precision: 18, scale: 2),
					MinDiscount = c.Decimal(precision: 18, scale: 2),
					MaxDiscount = c.Decimal(precision: 18, scale: 2),
					StockQuantity = c.Decimal(precision: 18, scale: 2),
					MinStockLevel = c.Decimal(precision: 18, scale: 2),
					MaxStockLevel = c.Decimal(precision: 18, scale: 2),
					OpeningStock = c.Decimal(precision: 18, scale: 2),
					ReorderLevel = c.Decimal(precision: 18, scale: 2),
					DealerPrice = c.Decimal(precision: 18, scale: 2),
					RetailPrice = c.Decimal(precision: 18, scale: 2),
					Cess = c.Decimal(precision: 18, scale: 2),
					Weight = c.Decimal(precision: 18, scale: 2),
					RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
					CompanyId = c.Int(nullable: false),
				};
			}
			
			internal object BuildNameColumnSet(ColumnBuilder c) {
				return new {
					Id = c.Int(nullable: false, identity: true),
					ProductId = c.Int(nullable: false),
					SizeId = c.Int(),
					Barcode = c.String(maxLength: 50),
					Description = c.String(),
					SellingPrice = c.Decimal(precision: 18, scale: 2),
					ColorId = c.Int(),
					MRP = c.Decimal(precision: 18, scale: 2),
					PurchasePrice = c.Decimal(precision: 18, scale: 2),
					CompanyId = c.Int(nullable: false),
					BrandId = c.Int(),
				};
			}
			
			internal object BuildDateColumnSet(ColumnBuilder c) {
				return new {
					Id = c.Int(nullable: false, identity: true),
					ProductId = c.Int(nullable: false),
					StockType = c.Int(nullable: false),
					AdjustmentDate = c.DateTime(nullable: false),
					ModifiedDate = c.DateTime(),
					BranchId = c.Int(nullable: false),
					WarehouseId = c.Int(nullable: false),
					IsDeleted = c.Boolean(nullable: false),
					CreatedBy = c.String(maxLength: 50),
					CompanyId = c.Int(nullable: false),
					UnitId = c.Int(),
				};
			}
		}
	}
}
