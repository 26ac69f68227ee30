/*
 * Record of an imported entity: its type name, source id, key and description, the entity as JSON
 * text and the import date. No navigation properties tie it to other entities.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class EntityImported
    {
        public int EntityImportedId
        { get; set; }

        [MaxLength(30)]
        public string EntityType
        { get; set; }

        public int EntitySourceId
        { get; set; }

        [MaxLength(50)]
        public string EntityKey
        { get; set; }

        public string Description
        { get; set; }

        public string EntityJSON
        { get; set; }

        public DateTime ImportDate
        { get; set; }

    }
}
