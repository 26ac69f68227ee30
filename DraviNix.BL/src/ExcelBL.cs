/*
 * Declares two property-only data holders with no logic of their own: ImportField holds one
 * imported value's worksheet and column position, target table and field, optional pattern,
 * default and foreign key values and numeric adjustments, plus its value-to-value mappings as
 * ImportMapping pairs.
 */
using log4net;
using DraviNix.GenericData;
using DraviNix.GUI;
using DraviNix.MasterData;
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using DevExpress.Spreadsheet;
using System.Text.RegularExpressions;
using System.Data.Entity.Validation;
using System.Data.Entity;

using DevExpress.Data.Helpers;


namespace DraviNix.BL
{
    public class ImportField
    {
        public string Description { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public object ForeignKeyValue { get; set; }
        public object DefaultValue { get; set; }
        public int WorkSheetIndex { get; set; }
        public int ColumnIndex { get; set; }
        public object ResultValue { get; set; }
        public string Regex { get; set; }
        /// <summary>
        /// Mappings has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<ImportMapping> Mappings { get; set; }
        /// <summary>
        /// Both adjustments are nullable, so null keeps an unset value apart from zero.
        /// </summary>
        public double? Multiplier { get; set; }
        public double? AddValue { get; set; }
        /// <summary>
        /// Marks this field as a color code.
        /// </summary>
        public bool IsColorCode { get; set; }
        public bool IsMeasureCode { get; set; }
        public string ForeignKeyDescription { get; set; }
    }
    public class ImportMapping
    {
        /// <summary>
        /// The parameterless constructor leaves FromValue and ToValue null until an object
        /// initializer or setter fills them.
        /// </summary>
        public ImportMapping()
        {
        }
        /// <summary>
        /// Maps a source cell value to the value stored on import.
        /// </summary>
        public ImportMapping(string From, string To)
        {
            FromValue = From;
            ToValue = To;
        }
        public string FromValue { get; set; }
        public string ToValue { get; set; }
    }
}
