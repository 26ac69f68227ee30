using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Informatie over de inventarisatie
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// Unieke id
        /// </summary>
        public int InventoryId { get; set; }

        /// <summary>
        /// Locatie waarop de inventarisatie gedaan is
        /// </summary>
        public int WarehouseId { get; set; }

        /// <summary>
        /// De locatie zelf
        /// </summary>
        public Warehouse Warehouse { get; set; }

        /// <summary>
        /// Datum vanaf wanneer geïnventariseerd is
        /// </summary>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Datum waarop de inventarisatie afgerond is
        /// </summary>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Unieke id van het type inventarisatie in de Code-tabel
        /// </summary>
        [ForeignKey("InventoryTypeCode")]
        public int InventoryTypeCOID { get; set; }

        /// <summary>
        /// Informatie van het type inventarisatie in de Code-tabel
        /// </summary>
        public Code InventoryTypeCode { get; set; }

        /// <summary>
        /// Genormaliseerd type inventarisatie
        /// </summary>
        [NotMapped]
        public InventoryTypes InventoryType { get => (InventoryTypes)InventoryTypeCode.CodeId; }

        /// <summary>
        /// Unieke id van de status van de inventarisatie in de Code-tabel
        /// </summary>
        [ForeignKey("InventoryStateCode")]
        public int InventoryStateCOID { get; set; }

        /// <summary>
        /// Informatie van de status van de inventarisatie in de Code-tabel
        /// </summary>
        public Code InventoryStateCode { get; set; }

        /// <summary>
        /// Genormaliseerde status van de inventarisatie
        /// </summary>
        [NotMapped]
        public InventoryStates InventoryState { get => (InventoryStates)InventoryStateCOID; 
            // The state is read and written through the foreign key value, so it works without
            // loading InventoryStateCode, unlike InventoryType which needs the navigation loaded
            // or it throws. The enum values must match the Code-tabel ids.
            set => InventoryStateCOID = (int)value; }

        /// <summary>
        /// Omschrijving van de inventarisatie
        /// </summary>
        [MaxLength(100)]
        public string Description { get; set; }

        /// <summary>
        /// Counted products of this inventory; null until loaded or assigned.
        /// </summary>
        public List<InventoryProduct> InventoryProducts { get; set; }
    }

    /// <summary>
    /// Informatie rond een kassa (locatie)
    /// </summary>
    public class Pos : BaseEntity, ISyncable
    {
        /// <summary>
        /// Unieke id van de kassa
        /// </summary>
        public int PosId { get; set; }

        /// <summary>
        /// Unieke guid die gebruikt wordt om de kassa af te halen voor synchronisatie
        /// </summary>
        public Guid PosGuid { get; set; }

        /// <summary>
        /// Unieke id van de  winkel
        /// </summary>
        [ForeignKey("Shop")]
        public int ShopId { get; set; }

        /// <summary>
        /// De winkel
        /// </summary>
        public virtual Warehouse Shop { get; set; }

        /// <summary>
        /// Het korte format van de kassa
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Without a loaded Shop this gives an empty name followed by " kassa #" and the id.
            return $"{Shop?.DisplayName ?? ""} kassa #{PosId}";
        }

        /// <summary>
        /// Toonbare naam van kassa
        /// </summary>
        public string DisplayName => ToString();

        /// <summary>
        /// Datum en tijd waarop de kassa aangemaakt is
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Concurrency token: a save fails when the row was changed since it was read.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
