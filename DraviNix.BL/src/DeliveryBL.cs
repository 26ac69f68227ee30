/*
 * Drives a delivery through its life cycle. New builds an unsaved delivery with default settings,
 * the AddDetail overloads fill its lines, and Save stores it in a database transaction after stock
 * processing. The instance methods share the Delivery and context held by the object, so Delivery
 * must be set before AddDetail, Save or a status change is called. Each status method checks
 * AllowStatusChange before it saves, while Invoice hands the delivery to the sales invoice logic.
 * Static helpers validate a delivery, choose a printed report and create detail lines, and the
 * export methods write semicolon-separated files for Bpost.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Report;
using DraviNix.GUI.Report;
using System.Data.Entity;
using log4net;
using DevExpress.XtraReports.UI;

namespace DraviNix.BL
{ 
    public class DeliveryBL
    {
        /// <summary>
        /// The constructor may leave this null; AddDetail, Save and the status methods need it
        /// assigned first.
        /// </summary>
        public DraviNix.MasterData.Delivery Delivery { get; set; }
        /// <summary>
        /// The context used by Save and Delete; the same instance is passed to SalesInvoiceBL when
        /// invoicing.
        /// </summary>
        private DraviNixMasterContext MasterContext;
        public DeliveryBL(DraviNix.MasterData.DraviNixMasterContext MasterContext, DraviNix.MasterData.Delivery Delivery = null)
        {
            this.MasterContext = MasterContext;
            this.Delivery = Delivery;
        }

        /// <summary>
        /// The returned delivery is not added to any context; Save attaches it while its entry is
        /// still detached. The payment condition, delivery condition and warehouse come from the
        /// parameter defaults.
        /// </summary>
        public static DraviNix.MasterData.Delivery New(DeliveryTypes DeliveryType, DateTime RequestedDeliveryDate, Warehouse Warehouse = null)
        {

            DraviNix.MasterData.Delivery Delivery = new DraviNix.MasterData.Delivery()
            {
                DeliveryStateCOID = (int)DeliveryStates.Open,
                DeliveryTypeCOID = (int)DeliveryType,
                RequestedDeliveryDate = RequestedDeliveryDate,

                PaymentConditionId = ParameterBL.DefaultSalesOrderPaymentConditionId,
                DeliveryConditionId = ParameterBL.DefaultSalesOrderDeliveryConditionId,
                WarehouseId = ParameterBL.DefaultWarehouseId,
                DeliveryDetails = new List<DeliveryDetail>(),
                ProductStockHistories = new List<ProductStockHistory>()

            };

            // A given warehouse overrides the default warehouse id and also sets the navigation
            // property, so both refer to the same warehouse.
            if (Warehouse != null)
            {
                Delivery.Warehouse = Warehouse;
                Delivery.WarehouseId = Warehouse.WarehouseId;
            }


            return Delivery;
        }

        /// <summary>
        /// Builds the line through the general overload, then copies pricing, VAT and the link to
        /// the sales order line; DiscountRateActual is stored as the line's discount rate. The line
        /// is added to both the delivery and the sales order line's delivery collection, so it can
        /// be reached from either side.
        /// </summary>
        public DraviNix.MasterData.DeliveryDetail AddDetail(SalesOrderDetail salesOrderDetail, decimal QuantityToDeliver)
        {
            DraviNix.MasterData.DeliveryDetail dd = AddDetail(salesOrderDetail.Product, salesOrderDetail.Description, salesOrderDetail.Comment, QuantityToDeliver, salesOrderDetail.UnitCOID, salesOrderDetail.SalesDetailTypeCOID);
            dd.SalesOrderDetailId = salesOrderDetail.SalesOrderDetailId;
            dd.PriceExVat = salesOrderDetail.PriceExVat;
            dd.PriceIncVat = salesOrderDetail.PriceIncVat;
            dd.IsPriceNet = salesOrderDetail.IsPriceNet;
            dd.DiscountRate = salesOrderDetail.DiscountRateActual;
            dd.SalesDetailTypeCOID = salesOrderDetail.SalesDetailTypeCOID;
            dd.VatId = salesOrderDetail.VatId;
            salesOrderDetail.DeliveryDetails.Add(dd);
            return dd;
        }

        /// <summary>
        /// Adds the line to the instance Delivery. The product may be null, which leaves ProductId
        /// null too. NewDetail is called without a delivery, so its Normal type is overwritten at
        /// once by the given type.
        /// </summary>
        public DraviNix.MasterData.DeliveryDetail AddDetail(Product product, string Description, string Comment, decimal QuantityToDeliver, int? UnitCOID, int SalesDetailTypeCOID)
        {
            DraviNix.MasterData.DeliveryDetail dd = NewDetail();
            dd.Comment = Comment;
            dd.Description = Description;
            dd.Product = product;
            dd.ProductId = product?.ProductId;
            dd.QuantityToDeliver = QuantityToDeliver;
            dd.UnitCOID = UnitCOID;

            dd.SalesDetailTypeCOID = SalesDetailTypeCOID;
            Delivery.DeliveryDetails.Add(dd);
            return dd;
        }



        public ActionResult Save()
        {
            ActionResult actionResult = new ActionResult();
            // Everything below, including the stock changes from StockBL.Process, runs in one
            // transaction that is rolled back when saving reports errors.
            MasterContext.Database.BeginTransaction();

            var state = MasterContext.Entry(Delivery).State;
            // A delivery made by New is not tracked yet, so it is added here; an already loaded
            // delivery is just saved.
            if (state == System.Data.Entity.EntityState.Detached)
            {
                MasterContext.Deliveries.Add(Delivery);
            }

            // Stock is processed before empty rows are removed, so it receives the delivery with
            // every line still present. Rows whose delivered quantity is null are not counted as
            // empty, because a comparison of null with 0 is false.
            StockBL.Process(Delivery, MasterContext);

            //Remove empty rows
            Delivery.DeliveryDetails
                .Where(dd => dd.QuantityToDeliver == 0 && dd.QuantityDelivered == 0)
                .ToList()
                .ForEach(dd => MasterContext.DeliveryDetails.Remove(dd));

            // Failures are read from HasErrors and Message; the message becomes a general error on
            // the result and the transaction is undone.
            var result = MasterContext.SaveChangesExtended(Delivery);
            if (result.HasErrors)
            {
                actionResult.SetError("", result.Message);
                MasterContext.Database.CurrentTransaction.Rollback();
            }
            else
            {
                MasterContext.Database.CurrentTransaction.Commit();
                actionResult.IsSucces = true;

                //State icoon updaten:
                MasterContext.Entry(Delivery).Reference(d => d.DeliveryState).Load();
            }
            return actionResult;
        }

        /// <summary>
        /// Allowed transitions are Open to ReadyToSend, ReadyToSend to Sent, Sent to Invoiced, and
        /// cancellation from Open, ReadyToSend or Sent. Open is never a target, so a delivery
        /// cannot be reopened, and an Invoiced or Cancelled delivery cannot move on. Example: a
        /// Sent delivery may go to Invoiced or Cancelled but not to ReadyToSend.
        /// </summary>
        public bool AllowStatusChange(DeliveryStates ToDeliveryState)
        {
            DeliveryStates fromDeliveryStatus = (DeliveryStates)Delivery.DeliveryStateCOID;
            switch (ToDeliveryState)
            {
                case DeliveryStates.Open: return false;

                case DeliveryStates.ReadyToSend: return fromDeliveryStatus == DeliveryStates.Open;

                case DeliveryStates.Sent: return fromDeliveryStatus == DeliveryStates.ReadyToSend;

                case DeliveryStates.Invoiced: return fromDeliveryStatus == DeliveryStates.Sent;

                case DeliveryStates.Cancelled: return fromDeliveryStatus == DeliveryStates.Open || fromDeliveryStatus == DeliveryStates.ReadyToSend || fromDeliveryStatus == DeliveryStates.Sent;

                default: return false;
            }
        }

        public ActionResult SetReadyToSend()
        {
            ActionResult actionResult = new ActionResult();
            if (!AllowStatusChange(DeliveryStates.ReadyToSend))
            {
                actionResult.SetError("", "Dit kan enkel als de status van de levering 'Open' is.");
                return actionResult;
            }


            // At least one line must have a positive delivered quantity; null quantities do not
            // count.
            if (!(Delivery.DeliveryDetails.Any(dd => dd.QuantityDelivered > 0)))
            {
                actionResult.SetError("", "Van geen enkel artikel is er iets klaargezet om te leveren. Vul eerst de kolom 'Klaargezet' in. \r\nOf als alles geleverd is, klik dan op 'Alles' in de rubriek 'Klaarzetten'");
                return actionResult;
            }

            // The state is set before Save, so it is stored in the same transaction as the stock
            // processing.
            Delivery.DeliveryStateCOID = (int)DeliveryStates.ReadyToSend; ;
            actionResult.Combine(Save());
            return actionResult;
        }

        public ActionResult Send()
        {
            ActionResult actionResult = new ActionResult();

            if (!AllowStatusChange(DeliveryStates.Sent))
            {
                actionResult.SetError("", "Dit kan enkel als de status van de levering 'Klaar om te verzenden' is.");
                return actionResult;
            }

            // The delivery date is the current day, with no time part.
            Delivery.DeliveryDate = DateTime.Today;
            Delivery.DeliveryStateCOID = (int)DeliveryStates.Sent;

            actionResult.Combine(Save());

            return actionResult;
        }

        public ActionResult Invoice()
        {
            ActionResult actionResult = new ActionResult();
            // A journal id of zero means no journal is configured for invoices from deliveries, so
            // invoicing stops before any state check.
            if (ParameterBL.JournalIdForInvoicesFromDeliveries == 0)
            {
                actionResult.SetError("", TextBL.GetText(TextBL.TextNames.CannotDeliver_NoJournal));
                return actionResult;
            }

            // Checked apart from AllowStatusChange, so an already invoiced delivery gets its own
            // message.
            if (Delivery.DeliveryStateCOID == (int)DeliveryStates.Invoiced)
            {
                actionResult.SetError("", "Reeds gefactureerd.");
                return actionResult;
            }

            if (!AllowStatusChange(DeliveryStates.Invoiced))
            {
                actionResult.SetError("", "Dit kan enkel als de status van de levering 'Verzonden' is.");
                return actionResult;
            }

            // Only delivered lines of the Normal type are invoiced, so a delivery that holds only
            // other line types is refused.
            if (!(Delivery.DeliveryDetails.Any(dd => dd.QuantityDelivered > 0 && dd.SalesDetailTypeCOID == (int)SalesDetailTypes.Normal)))
            {
                actionResult.SetError("", "Deze levering bevat geen te facturen lijnen.");
                return actionResult;
            }

            // The invoice is built by SalesInvoiceBL with this object's context.
            SalesInvoiceBL salesInvoiceBL = new SalesInvoiceBL(MasterContext);
            salesInvoiceBL.InvoiceDelivery(Delivery);
            return actionResult;
        }

        public ActionResult Cancel()
        {
            ActionResult actionResult = new ActionResult();

            if (!AllowStatusChange(DeliveryStates.Cancelled))
            {
                actionResult.SetError("", "Dit kan enkel als de levering nog niet gefactureerd is.");
                return actionResult;
            }

            // Cancelling goes through Save, so it also runs stock processing inside the
            // transaction.
            Delivery.DeliveryStateCOID = (int)DeliveryStates.Cancelled;
            actionResult.Combine(Save());
            return actionResult;
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first. An id of zero means the
        /// customer, a condition or the warehouse has not been chosen.
        /// </summary>
        public static ActionResult Validate(Delivery Delivery)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (Delivery.CustomerId == 0)
            {
                result.SetError("CustomerId", "Klant invullen aub");
            }

            if (Delivery.DeliveryConditionId == 0)
            {
                result.SetError("DeliveryConditionId", "Leveringsvoorwaarde invullen aub");
            }

            if (Delivery.PaymentConditionId == 0)
            {
                result.SetError("PaymentConditionId", "Betalingsconditie invullen aub");
            }

            if (Delivery.WarehouseId == 0)
            {
                result.SetError("WarehouseId", "Warehouse invullen aub");
            }

            // A comparison with a null quantity is false, so lines without a delivered quantity
            // pass this check. Example: with 5 to deliver, 6 delivered fails and 5 delivered
            // passes.
            var DeliveryDetail = Delivery.DeliveryDetails.FirstOrDefault(dd => dd.QuantityDelivered > dd.QuantityToDeliver);
            if (DeliveryDetail != null)
            {
                result.SetError("", "'Geleverd' mag niet groter zijn dan 'Te leveren'");
            }

            // A type of 0 is what NewDetail leaves when the existing lines have mixed types.
            if (Delivery.DeliveryDetails.Any(dd => dd.SalesDetailTypeCOID == 0))
            {
                result.SetError("", "Alle detailtypes invullen 'Normaal/Geen facturatie'");
            }

            // Only lines with a delivered quantity need a price, either excluding or including
            // VAT; a missing one raises a warning, not an error.
            if (Delivery.DeliveryDetails.Any(dd => dd.QuantityDelivered != null && dd.PriceExVat == null && dd.PriceIncVat == null))
            {
                result.SetWarning("", "Niet overal een prijs ingevuld.");
            }

            return result;
        }

        /// <summary>
        /// An open delivery prints the preparation note and any other state prints the delivery
        /// note. Each report definition id comes from the parameters, together with the matching
        /// report class. The result is cast to BaseDocumentReport, so the details and the
        /// warehouse's company info can be set on it.
        /// </summary>
        public static XtraReport GetReport(DraviNix.MasterData.Delivery Delivery)
        {
            BaseDocumentReport report;

            if (Delivery.DeliveryStateCOID == (int)DeliveryStates.Open)
                report = (BaseDocumentReport)ReportDefinitionBL.ToXtraReport(ParameterBL.ReportDefinitionIdDeliveryPrepareNote, typeof(DeliveryPrepareReport));
            else
                report = (BaseDocumentReport)ReportDefinitionBL.ToXtraReport(ParameterBL.ReportDefinitionIdDeliveryNote, typeof(DeliveryReport));

            report.DataSource = Delivery.DeliveryDetails;
            report.CompanyInfo = WarehouseBL.GetCompanyInfo(Delivery.Warehouse);
            return report;
        }

        /// <summary>
        /// Without a delivery the new line is Normal. With a delivery the line takes the type
        /// shared by all existing lines; with mixed types or no lines it keeps its default type,
        /// which Validate reports as missing. Example: lines of types Normal and Normal form one
        /// group, so the new line is Normal; Normal and another type form two groups, so nothing is
        /// set. The back-order state starts Open in every case.
        /// </summary>
        public static DeliveryDetail NewDetail(Delivery Delivery = null)
        {
            DeliveryDetail dd = new DeliveryDetail();
            if (Delivery != null)
            {
                var groupedSalesDetailTypes = Delivery.DeliveryDetails.GroupBy(d => d.SalesDetailTypeCOID).Select(g => new { COID = g.Key });
                if (groupedSalesDetailTypes.Count() == 1) dd.SalesDetailTypeCOID = groupedSalesDetailTypes.First().COID;
            }
            else dd.SalesDetailTypeCOID = (int)SalesDetailTypes.Normal;
            dd.BackOrderState = BackOrderStates.Open;
            return dd;
        }

        public enum Transporters
        {
            Bpost,
            BpostInternational
        }

        /// <summary>
        /// An unknown transporter value falls through the switch and yields an empty string.
        /// </summary>
        public string GenerateExportForTransport(List<Delivery> Deliveries, Transporters Transporter)
        {
            switch (Transporter)
            {
                case Transporters.Bpost: return GenerateExportForBPost(Deliveries);
                case Transporters.BpostInternational: return GenerateExportForBPostInternational(Deliveries);
            }
            return "";
        }

        /// <summary>
        /// Writes a header and then one semicolon-separated row per delivery, with the first column
        /// fixed to BPACK24h. Street, house number and extension come from the delivery address's
        /// company, or from the customer when the delivery has no address or the address has no
        /// company. The sender is filled from the company parameters, and the delivery id serves as
        /// the customer reference.
        /// </summary>
        private string GenerateExportForBPostInternational(List<Delivery> Deliveries)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ProductId;Name;Contact Name;Contact Phone;Street;Street Number;Box Number;Address Line2;Postal Code;City;Country;Sender Name;Sender Contact Name;Sender Contact Phone;Sender Street;Sender Street Number;Sender Box Number;Sender Postal Code;Sender City;Sender Country;Weight;Customer Reference;Cost Center;Free Message;Parcel Info;Parcel Content;Parcel Value;Parcel Return Instructions;Private address;Insurance;Print@retail;Receiver email address;Sender email address;Postage paid;Currency of postage paid;Length in cm;Height in cm;Width in cm;INT item 1: description;INT item 1: number of items;INT item 1: origin of item (ISO code country);INT item 1: HS Tariff number;INT item 1: value (EUR);INT item 1: weight (kg);INT item 2: description;INT item 2: number of items;INT item 2: origin of item (ISO code country);INT item 2: HS Tariff number;INT item 2: value (EUR);INT item 2: weight (kg);INT item 3: description;INT item 3: number of items;INT item 3: origin of item (ISO code country);INT item 3: HS Tariff number;INT item 3: value (EUR);INT item 3: weight (kg)");
            foreach (var delivery in Deliveries)
            {
                var deliveryCompany = delivery.DeliveryAddress?.AddressCompany ?? delivery.Customer;
                sb.AppendLine
                (
    $"BPACK24h;{delivery.DeliveryNameDisplay};{delivery.DeliveryContactDisplay};{delivery.DeliveryPhoneDisplay};{deliveryCompany.Address};{deliveryCompany.HouseNumber};{deliveryCompany.HouseNumberExtension};{delivery.DeliveryAddres2Display};{delivery.DeliveryZipDisplay};{delivery.DeliveryCityDisplay};{delivery.DeliveryCountryDisplay.CountryCode};{ParameterBL.CompanyName};                   ;                     ;{ParameterBL.CompanyAddress};                    ;                  ;{ParameterBL.CompanyZip};{ParameterBL.CompanyCity};              ;{delivery.TotalWeight};{delivery.DeliveryId};;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;"
                );
            }

            return sb.ToString();
        }

        /// <summary>
        /// Follows the same pattern as the international export with fewer columns: contact name
        /// and phone are left empty, there is no second address line, and the weight is followed by
        /// the delivery id and empty trailing columns.
        /// </summary>
        private string GenerateExportForBPost(List<Delivery> Deliveries)
        {
            var sb = new StringBuilder();
            sb.AppendLine("ProductId;Name;Contact Name;Contact Phone;Street;Street Number;Box Number;Postal Code;City;Country;Sender Name;Sender Contact Name;Sender Street;Sender Street Number;Sender Box Number;Sender Postal Code;Sender City;Weight;Customer Reference;Cost Center;Free Message;COD Amount;COD Account;Signature;Insurance;Automatic Second Presentation;Info Reminder;Info Reminder Language;Info Reminder Type;Info Reminder Contact Data;Info Next Day;Info Next Day Language;Info Next Day Type;Info Next Day Contact Data;Info Distributed;Info Distributed Language;Info Distributed Type;Info Distributed Contact Data;Saturday Delivery;Delivery point id;Delivery point message language;Delivery point mobile phone;Delivery point email;Parcel locker reduced mobility zone");

            foreach (var delivery in Deliveries)
            {
                var deliveryCompany = delivery.DeliveryAddress?.AddressCompany ?? delivery.Customer;
                sb.AppendLine
                (
    $"BPACK24h;{delivery.DeliveryNameDisplay};;;{deliveryCompany.Address};{deliveryCompany.HouseNumber};{deliveryCompany.HouseNumberExtension};{delivery.DeliveryZipDisplay};{delivery.DeliveryCityDisplay};{delivery.DeliveryCountryDisplay.CountryCode};{ParameterBL.CompanyName};;{ParameterBL.CompanyAddress};;;{ParameterBL.CompanyZip};{ParameterBL.CompanyCity};{delivery.TotalWeight};{delivery.DeliveryId};;;;;;;;;;;;;;;;;;;;;;;;;"
                );
            }

            return sb.ToString();
        }

        /// <summary>
        /// Does not remove the delivery or use DeleteCOID. It sets the Cancelled state directly,
        /// without AllowStatusChange or Save, so no transaction or stock processing runs here.
        /// </summary>
        public void Delete(Delivery currentEntity)
        {
            currentEntity.DeliveryStateCOID = ((int)DeliveryStates.Cancelled);
            this.MasterContext.SaveChanges();
        }
    }
}
