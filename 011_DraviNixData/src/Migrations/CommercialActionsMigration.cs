namespace DraviNix.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CommercialActionsMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(CommercialActionsMigration));
        
        string IMigrationMetadata.Id
        {
            get { return "201909181225421_20190918-1"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.CommercialActionProducts",
                c => new
                    {
                        CommercialActionProductId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        CommercialActionId = c.Int(nullable: false),
                        Precio = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PrecioAnterior = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MontoAhorro = c.Decimal(nullable: false, precision: 18, scale: 2),
                        State = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CommercialActionProductId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.CommercialActions", t => t.CommercialActionId, cascadeDelete: true)
                .Index(t => t.CommercialActionId)
                .Index(t => t.ProductId);
            
            CreateTable(
                "dbo.CommercialActions",
                c => new
                    {
                        CommercialActionId = c.Int(nullable: false, identity: true),
                        CommercialActionCode = c.Int(nullable: false),
                        CommercialActionStateCOID = c.Int(nullable: false),
                        CommercialActionTypeCOID = c.Int(nullable: false),
                        TriggerModeCOID = c.Int(nullable: false),
                        Nombre = c.String(nullable: false, maxLength: 50, storeType: "nvarchar"),
                        Detalle = c.String(nullable: false, maxLength: 50, storeType: "nvarchar"),
                        FechaInicio = c.DateTime(nullable: false, storeType: "datetime2"),
                        FechaFin = c.DateTime(nullable: false, storeType: "datetime2"),
                        DiasSemana = c.Int(nullable: false),
                        CantidadMaxima = c.Int(nullable: false),
                        ProductoGratis = c.Boolean(nullable: false),
                        CodigoCampania = c.String(nullable: false, storeType: "nvarchar"),
                        DatoLanding = c.String(nullable: false, storeType: "nvarchar"),
                        TipoRestriccion = c.String(nullable: false, storeType: "nvarchar"),
                        PrecioObjetivo = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MontoAhorro = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MontoMinimo = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DescuentoPorcentaje = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DescuentoMonto = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CantidadTrigger = c.Decimal(nullable: false, precision: 18, scale: 2),
                        UserId = c.Int(nullable: false),
                        Rowid = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        State = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CommercialActionId)
                .ForeignKey("dbo.Codes", t => t.CommercialActionStateCOID, cascadeDelete: false)
                .ForeignKey("dbo.Codes", t => t.CommercialActionTypeCOID, cascadeDelete: false)
                .ForeignKey("dbo.Codes", t => t.TriggerModeCOID, cascadeDelete: false)
                .Index(t => t.CommercialActionStateCOID)
                .Index(t => t.CommercialActionTypeCOID)
                .Index(t => t.TriggerModeCOID);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.CommercialActions", "TriggerModeCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActions", "CommercialActionTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActions", "CommercialActionStateCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActionProducts", "CommercialActionId", "dbo.CommercialActions");
            DropForeignKey("dbo.CommercialActionProducts", "ProductId", "dbo.Products");
            DropIndex("dbo.CommercialActions", new[] { "TriggerModeCOID" });
            DropIndex("dbo.CommercialActions", new[] { "CommercialActionTypeCOID" });
            DropIndex("dbo.CommercialActions", new[] { "CommercialActionStateCOID" });
            DropIndex("dbo.CommercialActionProducts", new[] { "ProductId" });
            DropIndex("dbo.CommercialActionProducts", new[] { "CommercialActionId" });
            DropTable("dbo.CommercialActions");
            DropTable("dbo.CommercialActionProducts");
        }
    }
}
