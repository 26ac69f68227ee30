namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.RetailPrice",
                c => new
                    {
                        PriceId = c.Int(nullable: false, identity: true),
                        ItemTypeId = c.Int(nullable: false),
                        ItemId = c.Int(nullable: false),
                        LastPrice = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Price = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DiscountPrice = c.Decimal(precision: 18, scale: 2),
                        OfferPrice = c.Decimal(precision: 18, scale: 2),
                        CustomerTypeId = c.Int(nullable: false),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(),
                        IsTaxInclusive = c.Boolean(nullable: false),
                        IsDiscountInclusive = c.Boolean(nullable: false),
                        Description = c.String(maxLength: 100),
                        IsActive = c.Boolean(nullable: false),
                        UpdatedBy = c.String(maxLength: 50),
                        UpdatedDateTime = c.DateTime(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        SyncId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceId);

            CreateStoredProcedure(
                "dbo.Sp_AddNewRetailPrice",
                p => new
                    {
                        ItemTypeId = p.Int(),
                        ItemId = p.Int(),
                        LastPrice = p.Decimal(precision: 18, scale: 2),
                        Price = p.Decimal(precision: 18, scale: 2),
                        DiscountPrice = p.Decimal(precision: 18, scale: 2),
                        OfferPrice = p.Decimal(precision: 18, scale: 2),
                        CustomerTypeId = p.Int(),
                        ValidFrom = p.DateTime(),
                        ValidTo = p.DateTime(),
                        IsTaxInclusive = p.Boolean(),
                        IsDiscountInclusive = p.Boolean(),
                        Description = p.String(maxLength: 100),
                        IsActive = p.Boolean(),
                        UpdatedBy = p.String(maxLength: 50),
                        RowVersion = p.Binary(maxLength: 8, fixedLength: true, nullable: true, timestamp: true, storeType: "rowversion"),
                    },
                body:
                    @"DECLARE @SyncId int;
	SET @SyncId = -1;

	INSERT [dbo].[RetailPrice]([ItemTypeId], [ItemId], [LastPrice], [Price], [DiscountPrice], [OfferPrice], [CustomerTypeId], [ValidFrom], [ValidTo], [IsTaxInclusive], [IsDiscountInclusive], [Description], [IsActive], [UpdatedBy], [UpdatedDateTime], [SyncId])
	VALUES (@ItemTypeId, @ItemId, @LastPrice, @Price, @DiscountPrice, @OfferPrice, @CustomerTypeId, @ValidFrom, @ValidTo, @IsTaxInclusive, @IsDiscountInclusive, @Description, @IsActive, @UpdatedBy, GETDATE(), @SyncId);
	
	DECLARE @PriceId int;
	SET @PriceId = SCOPE_IDENTITY();
	
	UPDATE RetailPrice SET ValidTo = GETDATE()
	WHERE ItemTypeId = @ItemTypeId AND ItemId = @ItemId AND CustomerTypeId = @CustomerTypeId AND PriceId <> @PriceId AND (ValidTo IS NULL OR ValidTo > GETDATE());

	SELECT t0.[PriceId]
	FROM [dbo].[RetailPrice] AS t0
	WHERE t0.[PriceId] = @PriceId"
            );
            
            CreateStoredProcedure(
                "dbo.Sp_UpdateRetailPrice",
                p => new
                    {
                        PriceId = p.Int(),
                        ItemTypeId = p.Int(),
                        ItemId = p.Int(),
                        LastPrice = p.Decimal(precision: 18, scale: 2),
                        Price = p.Decimal(precision: 18, scale: 2),
                        DiscountPrice = p.Decimal(precision: 18, scale: 2),
                        OfferPrice = p.Decimal(precision: 18, scale: 2),
                        CustomerTypeId = p.Int(),
                        ValidFrom = p.DateTime(),
                        ValidTo = p.DateTime(),
                        IsTaxInclusive = p.Boolean(),
                        IsDiscountInclusive = p.Boolean(),
                        Description = p.String(maxLength: 100),
                        IsActive = p.Boolean(),
                        UpdatedBy = p.String(maxLength: 50),
                        RowVersion = p.Binary(maxLength: 8, fixedLength: true, nullable: true, timestamp: true, storeType: "rowversion"),
                    },
                body:
                    @"UPDATE [dbo].[RetailPrice]
	SET [ItemTypeId] = @ItemTypeId, [ItemId] = @ItemId, [LastPrice] = @LastPrice, [Price] = @Price, [DiscountPrice] = @DiscountPrice, [OfferPrice] = @OfferPrice, [CustomerTypeId] = @CustomerTypeId, [ValidFrom] = @ValidFrom, [ValidTo] = @ValidTo, [IsTaxInclusive] = @IsTaxInclusive, [IsDiscountInclusive] = @IsDiscountInclusive, [Description] = @Description, [IsActive] = @IsActive, [UpdatedBy] = @UpdatedBy
	WHERE (([PriceId] = @PriceId) AND (([RowVersion] = @RowVersion) OR ([RowVersion] IS NULL AND @RowVersion IS NULL)))
	
	SELECT t0.[RowVersion]
	FROM [dbo].[RetailPrice] AS t0
	WHERE @@ROWCOUNT > 0 AND t0.[PriceId] = @PriceId"
            );
            
            CreateStoredProcedure(
                "dbo.Sp_DeleteRetailPrice",
                p => new
                    {
                        PriceId = p.Int(),
                        RowVersion = p.Binary(maxLength: 8, fixedLength: true, nullable: true, timestamp: true, storeType: "rowversion"),
                    },
                body:
                    @"DELETE [dbo].[RetailPrice]
WHERE (([PriceId] = @PriceId) AND (([RowVersion] = @RowVersion) OR ([RowVersion] IS NULL AND @RowVersion IS NULL)))
AND RetailPrice.PriceId NOT IN (SELECT Select_RetailPrice.PriceId FROM dbo.Select_RetailPrice())"
            );
            
        }
        
        public override void Down()
        {
            DropStoredProcedure("dbo.Sp_DeleteRetailPrice");
            DropStoredProcedure("dbo.Sp_UpdateRetailPrice");
            DropStoredProcedure("dbo.Sp_AddNewRetailPrice");
            DropTable("dbo.RetailPrice");
        }
    }
}
