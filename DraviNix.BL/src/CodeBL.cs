/*
 * Keeps the Code table in step with the program's enum types and reads it back. LoadCodes passes a
 * fixed list of enum types to addCodes. addCodes writes one Code row per enum member, keyed by the
 * enum type's simple name as CoidGroup and the member's integer value as CodeId. Get reads rows
 * back by that same simple type name, so it returns rows only for enum types that LoadCodes has
 * stored. Each addCodes call saves its own changes, so the load is committed one group at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.MasterData;
using DraviNix.GenericData;
using System.ComponentModel;

namespace DraviNix.BL
{
	public class CodeBL
	{
		/// <summary>
		/// Filters on Type.Name, the key addCodes writes, so the full namespace plays no part; a
		/// type that was never loaded gives an empty list, not null.
		/// </summary>
		public static List<Code> Get(Type CoidGroupType, DraviNixMasterContext masterContext)
		{
			var CoidGroup = CoidGroupType.Name;
			var Codes = masterContext.Codes.Where(c => c.CoidGroup == CoidGroup).ToList();
			return Codes;
		}



        /// <summary>
        /// Each listed enum type becomes one CoidGroup, and an enum left off this list gets no
        /// rows. Running it again creates no duplicates: existing members are found by group and
        /// value, and only their descriptions are refreshed. Rows whose enum member no longer
        /// exists are left in place.
        /// </summary>
        public static void LoadCodes(DraviNixMasterContext MasterContext)
		{

			addCodes(typeof(AddressTypes), MasterContext);
			addCodes(typeof(AllowModes), MasterContext);
			addCodes(typeof(ApplicationMenuTypes), MasterContext);
			addCodes(typeof(AttributeTypes), MasterContext);
			addCodes(typeof(AuthorisationStandard), MasterContext);
			addCodes(typeof(AuthorisationVoucher), MasterContext);
			addCodes(typeof(BackOrderStates), MasterContext);
			addCodes(typeof(BomTypes), MasterContext);
			addCodes(typeof(ButtonEnabledStates), MasterContext);
			addCodes(typeof(CateringTableModes), MasterContext);
			addCodes(typeof(ClosureStates), MasterContext);
			addCodes(typeof(CommercialActionTypes), MasterContext);
			addCodes(typeof(CommercialActionTriggerModes), MasterContext);
			addCodes(typeof(CommercialActionStates), MasterContext);
			addCodes(typeof(DebtSaleModes), MasterContext);
			addCodes(typeof(DeleteStates), MasterContext);
			addCodes(typeof(DeliveryStates), MasterContext);
			addCodes(typeof(DeliveryTypes), MasterContext);
			addCodes(typeof(DocumentActions), MasterContext);
			addCodes(typeof(EntityTypes), MasterContext);
			addCodes(typeof(ImageSources), MasterContext);
			addCodes(typeof(InvoiceTypes), MasterContext);
			addCodes(typeof(InventoryTypes), MasterContext);
			addCodes(typeof(InventoryProductTypes), MasterContext);
			addCodes(typeof(InventoryStates), MasterContext);
			addCodes(typeof(InvoicingStates), MasterContext);
			addCodes(typeof(LabelLayouts), MasterContext);
			addCodes(typeof(LabelRequestSources), MasterContext);
			addCodes(typeof(LabelTypes), MasterContext);
			addCodes(typeof(LoginModes), MasterContext);
			addCodes(typeof(LoyaltyCardStates), MasterContext);
			addCodes(typeof(MiscStockStates), MasterContext);
			addCodes(typeof(MoneyTypes), MasterContext);
			addCodes(typeof(PackagingTypes), MasterContext);
			addCodes(typeof(PriceListStates), MasterContext);
			addCodes(typeof(Priorities), MasterContext);
			addCodes(typeof(ProductRelationTypes), MasterContext);
			addCodes(typeof(ProductStates), MasterContext);
			addCodes(typeof(PurchaseOrderStates), MasterContext);
			addCodes(typeof(ReceptionStates), MasterContext);
			addCodes(typeof(RefundModes), MasterContext);
			addCodes(typeof(ReportTypes), MasterContext);
			addCodes(typeof(RoleCategories), MasterContext);
			addCodes(typeof(RoundingModes), MasterContext);
			addCodes(typeof(SalesActions), MasterContext);
			addCodes(typeof(SalesDetailTypes), MasterContext);
			addCodes(typeof(SalesOrderStates), MasterContext);
			addCodes(typeof(SalesOrderTypes), MasterContext);
			addCodes(typeof(SalesStates), MasterContext);
			addCodes(typeof(SalesTransactionDetailStates), MasterContext);
			addCodes(typeof(SalesTransactionDetailTypes), MasterContext);
			addCodes(typeof(SalesTransactionProcessStates), MasterContext);
			addCodes(typeof(SalesTransactionStates), MasterContext);
			addCodes(typeof(StockTransactionTypes), MasterContext);
			addCodes(typeof(SystemAttributes), MasterContext);
			addCodes(typeof(TableShapes), MasterContext);
			addCodes(typeof(TransferStates), MasterContext);
			addCodes(typeof(Units), MasterContext);
			addCodes(typeof(VariableTypes), MasterContext);
			addCodes(typeof(VoucherTypes), MasterContext);
			addCodes(typeof(VoucherTransactionTypes), MasterContext);
            addCodes(typeof(LanmetoWorkExecutionLocations), MasterContext);
            addCodes(typeof(LanmetoWorkExecutionResults), MasterContext);
            addCodes(typeof(LanmetoWorkExecutionTypes), MasterContext);
            addCodes(typeof(LanmetoWorkOrderStates), MasterContext);
        }

        /// <summary>
        /// Runs once per enum type and upserts every value that Enum.GetValues returns for it.
        /// </summary>
        private static void addCodes(Type type, DraviNixMasterContext context)
        {
            foreach (var enumMemberValue in Enum.GetValues(type))
            {
                // Unboxing to int works only for enums whose underlying type is int; an enum with
                // a different underlying type throws InvalidCastException here.
                var codeId = (int)enumMemberValue;

                // Reads the LocalizedDescriptionAttribute of the member through reflection and
                // takes its Description. If the attribute is absent, it falls back to the member
                // name, so an unattributed member with value 3 named X is stored as CodeId 3,
                // Description "X".
                var coidDescription = type.GetMember(enumMemberValue.ToString())
                    .FirstOrDefault()
                    ?.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false)
                    .Cast<LocalizedDescriptionAttribute>()
                    .FirstOrDefault()
                    ?.Description 
                    ?? enumMemberValue.ToString();

                //Vooraf check maken of er al een record is met de nieuwe standaard waarde;
                var code = context.Codes.FirstOrDefault(c => c.CoidGroup == type.Name
                                                         && c.CodeId == codeId);
                // A new row takes its CodeId from the enum value, so the key stays stable across
                // runs. An existing row keeps its identity and only has its Description
                // overwritten, which also replaces any text edited in the database.
                if (code==null)
                {
                    code = new Code
                    {
                        CodeId = codeId,
                        CoidGroup = type.Name,
                        Description = coidDescription,
                    };

                    context.Codes.Add(code);
                }
                else
                {
                    code.Description = coidDescription;
                }
            }

            // Saved once per enum type, after all its members have been added or updated.
            context.SaveChanges();
        }
    }
}
