/*
 * A user-defined attribute with a group, description, unit text and type codes. Its allowed
 * choices are the CustomAttributeValues, which UsedValues joins into one string and
 * DisplayDescription appends to the description for display.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;
using Newtonsoft.Json;

namespace DraviNix.MasterData
{
    public class CustomAttribute : BaseEntity
    {
        public int CustomAttributeId
        { get; set; }

        [MaxLength(50)]
        public string CustomAttributeGroup
        { get; set; }

        [Required]
        [MaxLength(50)]
        public string Description
        { get; set; }

        [ForeignKey("VariableType")]
        public int VariableTypeCOID { get; set; }
        public virtual Code VariableType { get; set; }
     

        [MaxLength(20)]
        public string UnitText
        { get; set; }



        [Timestamp]
        public byte[] RowVersion
        { get; set; }

        /// <summary>
        /// Ignored by JSON serialisation, so a serialised attribute carries no choice list.
        /// </summary>
        [JsonIgnore]
        public virtual List<CustomAttributeValue> CustomAttributeValues
        { get; set; }



        [ForeignKey("AttributeTypeCode")]
        public int AttributeTypeCOID { get; set; }
        public Code AttributeTypeCode
        { get; set; }


        /// <summary>
        /// The enum value is the stored code key itself: reading casts AttributeTypeCOID, and
        /// writing sets it.
        /// </summary>
        public AttributeTypes AttributeType
        {
            get { return (AttributeTypes)AttributeTypeCOID; }
            set { AttributeTypeCOID = (int)value; }
        }


        [ForeignKey("SystemAttributeCode")]
        public int SystemAttributeCOID { get; set; }
        public Code SystemAttributeCode
        { get; set; }


        /// <summary>
        /// Not mapped to a column; it reads and writes SystemAttributeCOID in the same way.
        /// </summary>
        [NotMapped]
        public SystemAttributes SystemAttribute
        {
            get { return (SystemAttributes)SystemAttributeCOID; }
            set { SystemAttributeCOID = (int)value; }
        }


        public static CachedEntity<CustomAttribute> Cache = new CachedEntity<CustomAttribute>();

        /// <summary>
        /// Holds the joined string; null means it has not been built yet.
        /// </summary>
        private string _usedValues = null;
        public string UsedValues
        {
            get
            {
                // Built once per instance, so values added or loaded after the first read do not
                // show. An empty result is cached too.
                if (_usedValues == null)
                {
                    StringBuilder valueSb = new StringBuilder();

                    // Only single- or multi-choice attributes with at least one value produce
                    // text; the ?. makes an unloaded list count as empty.
                    if ((AttributeType == AttributeTypes.MultiChoiceVariable || AttributeType == AttributeTypes.SingleChoiceVariable) && CustomAttributeValues?.Count > 0)
                    {
                        // The separator is empty before the first value and ", " after it, so
                        // "Red" and "Blue" give "Red, Blue".
                        string sep = "";
                        CustomAttributeValues.ForEach(cav =>
                        {
                            valueSb.Append(sep + cav.Description);
                            sep = ", ";
                        });
                    }
                    _usedValues = valueSb.ToString();
                }
                return _usedValues;
            }
        }

        /// <summary>
        /// For example "Colour (Red, Blue)"; with no used values it is just "Colour".
        /// </summary>
        public string DisplayDescription => Description + (string.IsNullOrEmpty(UsedValues) ? "" : " (" + UsedValues + ")");

        public override string ToString()
        {
            return Description;
        }

    }

}
