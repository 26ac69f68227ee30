/*
 * Holds the rules for entity attributes: making a new record, soft-deleting one through a given
 * context, and checking its value against the type of its custom attribute. Validate first
 * requires a chosen attribute, then requires the loaded CustomAttribute to match that id, then
 * runs one check picked by the variable type, collecting field-keyed errors in an ActionResult.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Data.Entity;
using System.Linq;

namespace DraviNix.BL
{
    public class EntityAttributeBL
    {
        public static EntityAttribute New()
        {
            var ea = new EntityAttribute();
            ea.IsDeleted = false;
            return ea;
        }

        /// <summary>
        /// Upper-case yes and no tokens; the YesNo branch of Validate checks against an inline list
        /// holding the same twelve tokens from both arrays.
        /// </summary>
        public static string[] YesValues = new string[] { "YES", "JA", "X", "TRUE", "WAAR", "1" };
        public static string[] NoValues = new string[] { "NO", "NEE", "-", "FALSE", "ONWAAR", "0" };

        /// <summary>
        /// Soft delete: attaching first makes the context track the entity, so the IsDeleted change
        /// is detected and saved as an update while the row stays.
        /// </summary>
        public static void Delete(EntityAttribute SelectedEntityAttribute, DraviNixMasterContext draviNixMasterContext)
        {
            draviNixMasterContext.EntityAttributes.Attach(SelectedEntityAttribute);
            SelectedEntityAttribute.IsDeleted = true;
            draviNixMasterContext.SaveChanges();
        }

        public static ActionResult Validate(EntityAttribute entityAttribute)
        {
            var actionResult = new ActionResult();
            // Zero means no attribute was picked; return with only this error, since the type
            // checks below need the attribute.
            if (entityAttribute.CustomAttributeId == 0)
            {
                actionResult.SetError(nameof(EntityAttribute.CustomAttributeId), "Kies een attribuut");
                return actionResult;
            }

            // Precondition: the caller must have loaded CustomAttribute for the same id; otherwise
            // this throws instead of reporting a validation error.
            if (entityAttribute.CustomAttribute == null || entityAttribute.CustomAttribute.CustomAttributeId != entityAttribute.CustomAttributeId)
            {
                throw new Exception("The entityattributes CustomAttribute is null or does not match the CustomAttributeId");
            }
            // Variable types not listed below get no value check and pass.
            switch ((VariableTypes)entityAttribute.CustomAttribute.VariableTypeCOID)
            {
                case VariableTypes.Numeric:
                    // Parsing uses the current culture, so whether "1,5" counts as a number
                    // depends on it; Date parsing below behaves the same way.
                    if (!decimal.TryParse(entityAttribute.CustomAttributeValue2, out var _)) actionResult.SetError(nameof(entityAttribute.CustomAttributeValue2), "Waarde is geen getal");
                    break;
                case VariableTypes.String:
                    if (string.IsNullOrEmpty(entityAttribute.CustomAttributeValue2)) actionResult.SetError(nameof(entityAttribute.CustomAttributeValue2), "Vul een waarde in");
                    break;
                case VariableTypes.Date:
                    if (!DateTime.TryParse(entityAttribute.CustomAttributeValue2, out var _)) actionResult.SetError(nameof(entityAttribute.CustomAttributeValue2), "Waarde is geen geldige datum");
                    break;
                case VariableTypes.Lookup:
                    if (!entityAttribute.CustomAttributeValueId.HasValue) actionResult.SetError(nameof(entityAttribute.CustomAttributeValueId), "Kies een lijstwaarde");
                    break;
                case VariableTypes.YesNo:
                    // Null becomes empty and the value is upper-cased, so "ja" or "x" pass while
                    // an empty value fails.
                    if (!new string[] { "YES", "NO", "JA", "NEE", "X", "-", "TRUE", "FALSE", "WAAR", "ONWAAR", "1", "0" }.Contains((entityAttribute.CustomAttributeValue2 ?? "").ToUpper())) actionResult.SetError(nameof(entityAttribute.CustomAttributeValue2), "Gelieve een Ja of Nee in te vullen");
                    break;
            }
            return actionResult;
        }
    }
}
