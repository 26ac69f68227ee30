/*
 * Holds the rules for custom attributes: soft deletion through the delete state flag, a check that
 * the description is filled in, and factories for a new attribute and for a choice value.
 */
using System.Collections.Generic;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
	public class CustomAttributeBL
	{
		public static void Delete(CustomAttribute currentEntity, DraviNixMasterContext masterContext)
		{
			currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
			masterContext.SaveChanges();
		}
		public static ActionResult Validate(CustomAttribute currentEntity)
		{
			var result = new ActionResult { IsSucces = true };
			if (string.IsNullOrEmpty(currentEntity.Description)) result.SetError("Description", "Omschrijving mag niet leeg zijn.");
			return result;
		}
		public static CustomAttribute Create()
		{
			var CustomAttribute = new CustomAttribute
			{
				Description = "Nieuw attribuut"
			};
			// A new attribute starts active, as a string type, as a normal attribute and not tied
			// to any system attribute.
			CustomAttribute.DeleteCOID = (int)DeleteStates.Active;
			CustomAttribute.VariableTypeCOID = (int)VariableTypes.String;
			// Starts with an empty list, so values made by CreateValue can be added straight away.
			CustomAttribute.CustomAttributeValues = new List<CustomAttributeValue>();

            CustomAttribute.AttributeType = AttributeTypes.Normal;
            CustomAttribute.SystemAttribute = SystemAttributes.NA;
			return CustomAttribute;
		}

		public static CustomAttributeValue CreateValue()
		{
			var value = new CustomAttributeValue();
			value.DeleteCOID = (int)DeleteStates.Active;
			value.Description = "Keuze";
			return value;
		}
    }
}
