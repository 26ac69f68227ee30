/*
 * Runs the life cycle of a work order: creating and validating it, deriving its state from its
 * work executions, writing history entries for each change, mailing the assigned technician, and
 * turning approved executions into a sales invoice. All instance methods share the context passed
 * to the constructor and save through it, so the work order must be tracked by that context. An
 * execution moves from WaitingForApproval (CreateWorkExecution) to WaitingForInvoicing
 * (ApproveForInvoicing) to Invoiced (GenerateInvoice), and those invoicing states decide whether
 * GetNewState picks Finished or Closed.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;
using System.IO;
using DraviNix.Report;
using DraviNix.GUI;
using System.Net.Mail;

namespace DraviNix.BL
{
    public class LanmetoWorkOrderBL
    {
        DraviNixMasterContext masterContext;
        public LanmetoWorkOrderBL(DraviNixMasterContext Context)
        {
            masterContext = Context;
        }

        /// <summary>
        /// Only saves whatever changes the shared context already holds; it does not itself change
        /// or remove the passed work order.
        /// </summary>
        public void Delete(LanmetoWorkOrder currentEntity)
        {
            masterContext.SaveChanges();
        }

        public ActionResult Save(LanmetoWorkOrder lanmetoWorkOrder)
        {
            // Exactly one history path runs per save: UpdateState writes history itself when the
            // state changes, otherwise UpdateHistory is called directly, and only then are all
            // changes saved.
            LanmetoWorkOrderStates newState = GetNewState(lanmetoWorkOrder);
            if (newState != lanmetoWorkOrder.LanmetoWorkOrderState)
                UpdateState(lanmetoWorkOrder, newState, false);
            else
                UpdateHistory(lanmetoWorkOrder);

            ActionResult result = masterContext.SaveChangesExtended(lanmetoWorkOrder);
            return result;
        }

        /// <summary>
        /// The latest execution by DatetTimeFrom decides: if it is Solved, the order is Finished
        /// while any execution is not yet invoiced and Closed once all are; otherwise it is
        /// Assigned when a technician is set, else Open. With no executions at all, lastExecution
        /// is null and only the assignment matters. Example: latest Solved plus one execution still
        /// WaitingForInvoicing gives Finished; after GenerateInvoice marks both Invoiced it gives
        /// Closed.
        /// </summary>
        private static LanmetoWorkOrderStates GetNewState(LanmetoWorkOrder lanmetoWorkOrder)
        {
            LanmetoWorkOrderStates newState = LanmetoWorkOrderStates.Open;
            var lastExecution = lanmetoWorkOrder.LanmetoWorkExecutions.OrderByDescending(ewe => ewe.DatetTimeFrom).FirstOrDefault();
            if (lastExecution != null && lastExecution.LanmetoWorkExecutionResultCOID == (int)LanmetoWorkExecutionResults.Solved)
            {
                if (lanmetoWorkOrder.LanmetoWorkExecutions.Any(ewe => ewe.InvoicingState != InvoicingStates.Invoiced))
                    newState = LanmetoWorkOrderStates.Finished;
                else
                    newState = LanmetoWorkOrderStates.Closed;
            }
            else
            {
                if (lanmetoWorkOrder.AssignedToUserId.HasValue)
                    newState = LanmetoWorkOrderStates.Assigned;
                else
                    newState = LanmetoWorkOrderStates.Open;
            }

            return newState;
        }

        /// <summary>
        /// A missing description or a CustomerId of 0 are errors, while a missing machine is only a
        /// warning.
        /// </summary>
        public static ActionResult Validate(LanmetoWorkOrder currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (string.IsNullOrEmpty(currentEntity.Description))
                result.SetError(nameof(LanmetoWorkOrder.Description), "Omschrijving mag niet leeg zijn.");
            if (currentEntity.CustomerId == 0)
                result.SetError(nameof(LanmetoWorkOrder.CustomerId), "Klant invullen aub"); 
            if (!currentEntity.ProductSerialNumberId.HasValue)
                result.SetWarning(nameof(LanmetoWorkOrder.ProductSerialNumberId), "Machine is niet ingevuld");


            return result;
        }

        public LanmetoWorkOrder Create()
        {
            // The collections are created empty so history, executions and attachments can be
            // added and iterated before anything is loaded from the database.
            LanmetoWorkOrder newLanmetoWorkOrder = new LanmetoWorkOrder()
            {
                Description = "Nieuw LanmetoWorkOrder",
                DateTime = DateTime.Now,
                Histories = new List<History>(),
                LanmetoWorkExecutions = new List<LanmetoWorkExecution>(),
                PriorityCOID = (int)Priorities.Medium,
                AttachedDocuments = new List<AttachedDocument>()
            };
            // SetState reads the Open state code row through the shared context, so that row must
            // exist even for a new, unsaved order.
            SetState(newLanmetoWorkOrder, LanmetoWorkOrderStates.Open);
            return newLanmetoWorkOrder;
        }

        /// <summary>
        /// Adds exactly one history entry per call. An order not yet attached to the context gets
        /// "Creatie"; otherwise changes are checked in the order assignment, state, added
        /// executions, and only the first kind found is logged, so a save that changes both
        /// technician and state logs only the assignment.
        /// </summary>
        public void UpdateHistory(LanmetoWorkOrder currentEntity)
        {
            if (masterContext.Entry(currentEntity).State == System.Data.Entity.EntityState.Detached)
            {
                History newHistory = HistoryBL.Create("Creatie", currentEntity);
                currentEntity.Histories.Add(newHistory);
            }
            else
            {
                // OriginalValues hold the values as loaded from the database, which is why this
                // branch needs the order to be tracked by the shared context.
                int? AssignedToUserIdOld = (int?)masterContext.Entry(currentEntity).OriginalValues[nameof(LanmetoWorkOrder.AssignedToUserId)];
                LanmetoWorkOrderStates stateOld = (LanmetoWorkOrderStates)masterContext.Entry(currentEntity).OriginalValues[nameof(LanmetoWorkOrder.LanmetoWorkOrderStateCOID)];

                if (!AssignedToUserIdOld.Equals(currentEntity.AssignedToUserId)) //User changed
                {
                    // When a technician is assigned, the User navigation property must be loaded,
                    // since its FullName goes into the text.
                    string desc = currentEntity.AssignedToUserId.HasValue ? $"Toegewezen aan {currentEntity.User.FullName}" : "Toewijzing technieker ongedaan gemaakt";
                    History newHistory = HistoryBL.Create(desc, currentEntity);
                    currentEntity.Histories.Add(newHistory);
                }
                else if (stateOld != currentEntity.LanmetoWorkOrderState) //State changed
                {
                    History newHistory = HistoryBL.Create($"Nieuwe status {currentEntity.LanmetoWorkOrderState}", currentEntity);
                    currentEntity.Histories.Add(newHistory);
                }
                else
                {
                    bool executionAdded = false;
                    foreach (LanmetoWorkExecution workExecution in currentEntity.LanmetoWorkExecutions)
                    {
                        // Only executions the context sees as Added in this unit of work are
                        // logged; each one gets its own entry, and "Gewijzigd" is written only
                        // when none was added.
                        if (masterContext.Entry(workExecution).State == System.Data.Entity.EntityState.Added)
                        {
                            // Needs each added execution's User and LanmetoWorkExecutionResultCode
                            // navigation properties to be set, not just their ids.
                            History newHistory = HistoryBL.Create($"Nieuwe prestatie van {workExecution.DatetTimeFrom:dd/MM/yyyy} {workExecution.User.FullName} - Resultaat: {workExecution.LanmetoWorkExecutionResultCode.Description}", currentEntity);
                            currentEntity.Histories.Add(newHistory);
                            executionAdded = true;
                        }
                    }
                    if (!executionAdded) // other change
                    {
                        History newHistory = HistoryBL.Create("Gewijzigd", currentEntity);
                        currentEntity.Histories.Add(newHistory);
                    }                    
                }                
            }
        }

        /// <summary>
        /// Assigns the technician and adds a zero-length Installation execution with result Solved,
        /// then saves. Because that execution starts WaitingForApproval and is not invoiced, Save
        /// derives Finished as long as no other execution starts later; the ActionResult of Save is
        /// not used here.
        /// </summary>
        public void MarkAsSolved(LanmetoWorkOrder lanmetoWorkOrder, int TechnicianId)
        {
            lanmetoWorkOrder.AssignedToUserId = TechnicianId;
            LanmetoWorkExecution we = CreateWorkExecution();
            we.DatetTimeFrom = DateTime.Now;
            we.DatetTimeTo = DateTime.Now;
            we.LanmetoWorkExecutionResultCOID = (int)LanmetoWorkExecutionResults.Solved;
            we.UserId = TechnicianId;
            we.LanmetoWorkExecutionTypeCOID = (int)LanmetoWorkExecutionTypes.Installation;
            we.TravelSalesDetailTypeCOID = (int)SalesDetailTypes.Normal;
            lanmetoWorkOrder.LanmetoWorkExecutions.Add(we);

            Save(lanmetoWorkOrder);
        }

        public void NotifyTechnician(LanmetoWorkOrder currentEntity)
        {
            // The mail is sent only when the assigned user is loaded and has an email address;
            // otherwise nothing happens.
            if (currentEntity.User != null && !string.IsNullOrEmpty(currentEntity.User.Email))
            {               
                SendMailToTechnician(currentEntity); 
            }
        }

        public void SendMailToTechnician(LanmetoWorkOrder currentEntity)
        {
            MailBL mailBL = new MailBL();

            // The related-products table is built only when a machine is set, and then needs
            // ProductSerialNumber.Product to be loaded.
            string productCompatibility = currentEntity.ProductSerialNumberId.HasValue ?
                ProductBL.RelatedProductsToTableHtml(currentEntity.ProductSerialNumber.Product, this.masterContext) : "";
            // The arguments are positional, so their order must match the placeholders of the
            // LanmetoWorkOrderAssignedMailBody text; Company and User must be loaded, while
            // address and machine fall back to default texts.
            string text = TextBL.GetText(TextBL.TextNames.LanmetoWorkOrderAssignedMailBody,
                currentEntity.User.FirstName,
                currentEntity.LanmetoWorkOrderId,
                currentEntity.Company.DisplayName,
                currentEntity.CompanyAddress?.DisplayName ?? "",
                currentEntity.ProductSerialNumber?.Product?.Description ?? "Niet bekend",
                currentEntity.ProductSerialNumber?.SerialNumber ?? "-",
                currentEntity.Description,
                currentEntity.RequestedDate,
                currentEntity.PlannedDate,
                MailBL.ToHtml(currentEntity.Comment),
                HistoryBL.HistoryToHtml(currentEntity.Histories, "<h4>Historiek</h4>"),
                productCompatibility);

            // GenerateWorkOrderPDF returns null when the report definition is missing, and then
            // the mail is sent without the work-order PDF.
            XtraReport reportWorkOrder = GenerateWorkOrderPDF(currentEntity);
            // The attachments are the work-order report, when it could be built, followed by every
            // attached document, each wrapped in a memory stream over its stored bytes.
            List<Attachment> attachmentList = new List<Attachment>();
            if (reportWorkOrder != null)
                attachmentList.Add(new Attachment(DraviNix.GUI.Helper.DoReportAsMemoryStream(reportWorkOrder),  $"Prestatienota {currentEntity.LanmetoWorkOrderId}.pdf"));
            foreach (AttachedDocument attachment in currentEntity.AttachedDocuments)
            {
                MemoryStream memoryStream = new MemoryStream(attachment.DocumentData);
                attachmentList.Add(new Attachment(memoryStream, attachment.FileName ?? ""));
            }

            // The subject and recipient come from the assigned technician, and the sender is the
            // configured default sender.
            mailBL.SendMail(ParameterBL.MailDefaultSender, currentEntity.User.Email, $"Werkorder #{currentEntity.LanmetoWorkOrderId} werd aan u toegewezen", text, attachmentList.ToArray());
        }

        /// <summary>
        /// Returns the report object bound to this one order, not the PDF bytes; the PDF is
        /// produced later by DoReportAsMemoryStream. The existence check on the report definition
        /// lets the caller skip the attachment instead of failing.
        /// </summary>
        public XtraReport GenerateWorkOrderPDF(LanmetoWorkOrder SelectedLanmetoWorkOrder)
        {

            ReportDefinition reportDefinition = masterContext.ReportDefinitions.FirstOrDefault(rd => rd.ReportDefinitionId == ParameterBL.LanmetoWorkOrderReportId);
            if (reportDefinition == null)
                return null;

            XtraReport lanmetoWorkOrderReport = ReportDefinitionBL.ToXtraReport(ParameterBL.LanmetoWorkOrderReportId);
            // The single-item list makes the report print exactly this work order.
            lanmetoWorkOrderReport.DataSource = new List<LanmetoWorkOrder>() { SelectedLanmetoWorkOrder };
            return lanmetoWorkOrderReport;
        }

        public static void SendMailToCustomer(LanmetoWorkOrder currentEntity)
        {
        }

        /// <summary>
        /// Builds one sales invoice for every execution waiting for invoicing with normal work
        /// type: text header lines, then per execution work hours, travel time, travel fee and
        /// parts. Each processed execution is marked Invoiced, the order state is recalculated, and
        /// the invoice is saved, or dropped when its total is zero.
        /// </summary>
        public SalesInvoice GenerateInvoice(LanmetoWorkOrder SelectedLanmetoWorkOrder)
        {
            // The travel-fee line uses this as its quantity, so a price taken from the travel
            // scale is charged once per execution, not per kilometre.
            int km = 1;
            SalesInvoiceBL salesInvoiceBL = new SalesInvoiceBL(this.masterContext);
            // SalesInvoiceBL.Create returns the new invoice in AdditionalInfo of its result, which
            // is cast back here.
            ActionResult res = salesInvoiceBL.Create(masterContext.Warehouses.Find(ParameterBL.DefaultWarehouseId));
            SalesInvoice salesInvoice = (SalesInvoice)res.AdditionalInfo;
            salesInvoice.CustomerId = SelectedLanmetoWorkOrder.CustomerId;
            salesInvoice.WarehouseId = ParameterBL.DefaultWarehouseId;
            salesInvoiceBL.AddDetail(salesInvoice, $"Werkorder # {SelectedLanmetoWorkOrder.LanmetoWorkOrderId} van {SelectedLanmetoWorkOrder.DateTime:d}");
            if (SelectedLanmetoWorkOrder.ProductSerialNumber != null)
                salesInvoiceBL.AddDetail(salesInvoice, $"Machine {SelectedLanmetoWorkOrder.ProductSerialNumber.Product?.ProductCode} - serienummer {SelectedLanmetoWorkOrder.ProductSerialNumber.SerialNumber}");
            // The order description is cut to 200 characters and shown between brackets.
            salesInvoiceBL.AddDetail(salesInvoice, $"({SelectedLanmetoWorkOrder.Description.Truncate(200)})");
            // The travel scale is a list of (distance limit, price) pairs. When the parameter is
            // empty, a two-entry default is stored and saved so later calls read the same scale
            // back.
            List<Tuple<int, decimal>> ddd = new List<Tuple<int, decimal>>();
            if (string.IsNullOrEmpty(ParameterBL.LanmetoTravelRates) )
            {
                var ttable = 
                new List<Tuple<int, decimal>>()
                {
                    new Tuple<int, decimal>(1, 10),
                    new Tuple<int, decimal>(10, 30)
                };
                ParameterBL.LanmetoTravelRates = Newtonsoft.Json.JsonConvert.SerializeObject(ttable);
                ParameterBL.Save();
                ddd = ttable;
            }
            else
            {
                ddd = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Tuple<int, decimal>>>(ParameterBL.LanmetoTravelRates);
            }

            // Executions still WaitingForApproval are skipped, so ApproveForInvoicing must run
            // first for them to be invoiced.
            foreach (LanmetoWorkExecution workExecution in SelectedLanmetoWorkOrder.LanmetoWorkExecutions
                .Where(ewe => ewe.InvoicingState == InvoicingStates.WaitingForInvoicing && ewe.WorkSalesDetailType == SalesDetailTypes.Normal))
            {
                // The total before this execution is kept to tell afterwards whether the execution
                // added any priced line.
                decimal totalOld = salesInvoice.TotalAmountExVat;
                salesInvoiceBL.AddDetail(salesInvoice, $"Prestatie #{workExecution.LanmetoWorkExecutionId} van {workExecution.DatetTimeFrom:d}");

                TimeSpan workDuur = workExecution.DatetTimeTo.Subtract(workExecution.DatetTimeFrom);
                if (workExecution.WorkSalesDetailTypeCOID == (int)SalesDetailTypes.Normal && workDuur.TotalMinutes > 0 && ParameterBL.LanmetoPricePerHourWork != 0)
                {
                    // Convert.ToInt32 rounds the fractional minutes to the nearest whole minute.
                    int minutes = Convert.ToInt32(workDuur.TotalMinutes);
                    if (ParameterBL.LanmetoMinuteCountSlice != 0)
                        minutes = (((Convert.ToInt32(minutes + ParameterBL.LanmetoMinuteCountSlice - 1) / ParameterBL.LanmetoMinuteCountSlice)) * ParameterBL.LanmetoMinuteCountSlice);
                    // Minutes become hours rounded to 2 decimals: 50 minutes gives 0.83 hours, 60
                    // gives 1.00.
                    salesInvoiceBL.AddDetail(salesInvoice, "Werkuren", Quantity: Convert.ToDecimal(Math.Round(minutes * (1 / 60d), 2)), PriceExVat: ParameterBL.LanmetoPricePerHourWork, VatId: ParameterBL.LanmetoVatIdForWorkExecutions);
                }
                if (workExecution.TravelSalesDetailTypeCOID == (int)SalesDetailTypes.Normal)
                {
                    if (workExecution.TravelTime > 0 && ParameterBL.LanmetoPricePerHourTravelTime != 0)
                        salesInvoiceBL.AddDetail(salesInvoice, "Reistijd", Quantity: workExecution.TravelTime / 60m, PriceExVat: ParameterBL.LanmetoPricePerHourTravelTime, VatId: ParameterBL.LanmetoVatIdForWorkExecutions);
                    if (workExecution.TravelDistance > 0)
                    {
                        // A non-zero price per kilometre always wins; the travel scale is used
                        // only when that price is 0.
                        if (ParameterBL.LanmetoPriceKmTravelDistance != 0) 
                            salesInvoiceBL.AddDetail(salesInvoice, "Kilometervergoeding", Quantity: workExecution.TravelDistance, PriceExVat: ParameterBL.LanmetoPriceKmTravelDistance, VatId: ParameterBL.LanmetoVatIdForWorkExecutions); //ingegeven tarief
                        else 
                        {
                            //tariefschaal 
                            //LanmetoTravelRates
                            Tuple<int, decimal> selected = ddd[ddd.Count - 1];
                            // The first entry whose limit is at or above the distance is taken, so
                            // the scale must be sorted by ascending limit; beyond the last limit
                            // the last entry applies. With the default scale, 1 km gives price 10,
                            // 5 km gives 30, and 25 km also gives 30; the stored scale must hold
                            // at least one entry.
                            foreach(var tbitem in ddd)
                            {
                                if (tbitem.Item1 >= workExecution.TravelDistance)
                                {
                                    selected = tbitem;
                                    break;
                                }
                            }
                            salesInvoiceBL.AddDetail(salesInvoice, "Verplaatsingsvergoeding", Quantity: km, PriceExVat: selected.Item2, VatId: ParameterBL.LanmetoVatIdForWorkExecutions);
                        }
                    }
                }
                // The parts header is written once, just before the first priced part; parts with
                // zero quantity or zero price are skipped, and if none are left no header appears.
                string descriptionOnHeaderLine = "Onderdelen en vervangstukken";
                foreach (LanmetoWorkExecutionDetail det in workExecution.LanmetoWorkExecutionDetails
                    .Where(ewed => ewed.SalesDetailType == SalesDetailTypes.Normal))
                {
                    if (det.Quantity == 0 || det.PriceExVat==0) continue;
                    if (!string.IsNullOrEmpty(descriptionOnHeaderLine))
                    {
                        salesInvoiceBL.AddDetail(salesInvoice, descriptionOnHeaderLine);
                        descriptionOnHeaderLine = "";
                    }
                    salesInvoiceBL.AddDetail(salesInvoice, det.Description, Quantity: det.Quantity, PriceExVat: det.PriceExVat, VatId: ParameterBL.LanmetoVatIdForWorkExecutions);
                }
                // The execution is marked Invoiced even when it added no priced line, so it is not
                // picked up by a later invoice either.
                workExecution.InvoicingState = InvoicingStates.Invoiced;
                masterContext.ChangeTracker.DetectChanges();
                // Totals are recalculated so TotalAmountExVat reflects the lines just added before
                // it is compared with the old total.
                salesInvoice.CalculateTotals();
                if (salesInvoice.TotalAmountExVat != totalOld)
                {
                    // The execution is linked to the invoice only when its lines changed the
                    // invoice total.
                    workExecution.SalesInvoice = salesInvoice;
                }
            }
            
            // update state werkorder
            LanmetoWorkOrderStates newState = GetNewState(SelectedLanmetoWorkOrder);
            // With every execution now Invoiced and the latest one Solved, this normally moves the
            // order to Closed; the state and its history are saved together with the invoice
            // below.
            if (newState != SelectedLanmetoWorkOrder.LanmetoWorkOrderState)
                UpdateState(SelectedLanmetoWorkOrder, newState, false);


            // An invoice with a zero total is not saved; the execution state changes are still
            // saved and the method returns null. An invoice that can't be saved stops here.
            if (salesInvoice.TotalAmountExVat != 0)
            {
                var saveResult = salesInvoiceBL.Save(salesInvoice, $"Factuur # voor werkorder {SelectedLanmetoWorkOrder.LanmetoWorkOrderId}");
                // The save result's message is carried in a SoftExeception, so the caller sees why
                // the invoice was refused.
                if (saveResult.HasErrors) throw new SoftExeception(saveResult.Message);
            }
            else //alle verplaatsingen waren al gefactureerd -> geen factuur
            {
                salesInvoice = null;
                masterContext.SaveChanges();
            }


            return salesInvoice;
        }

        /// <summary>
        /// Moves every execution waiting for approval to WaitingForInvoicing and saves once at the
        /// end, after which GenerateInvoice will pick them up.
        /// </summary>
        public void ApproveForInvoicing(LanmetoWorkOrder SelectedLanmetoWorkOrder)
        {
            foreach (LanmetoWorkExecution lanmetoWorkExecution in SelectedLanmetoWorkOrder.LanmetoWorkExecutions
                .Where(ewe => ewe.InvoicingState == InvoicingStates.WaitingForApproval))
            {
                lanmetoWorkExecution.InvoicingState = InvoicingStates.WaitingForInvoicing;
                masterContext.ChangeTracker.DetectChanges();
            }
            masterContext.SaveChanges();
        }

        /// <summary>
        /// SetState must run before UpdateHistory, because the history compares the original state
        /// with the new one; in the other order no state change would be logged. Save and
        /// GenerateInvoice pass false and save everything themselves afterwards.
        /// </summary>
        public void UpdateState(LanmetoWorkOrder currentEntity, LanmetoWorkOrderStates newLanmetoWorkOrderState, bool SaveChanges = true)
        {
            SetState(currentEntity, newLanmetoWorkOrderState);
            UpdateHistory(currentEntity);
            if(SaveChanges)
                masterContext.SaveChanges();
        }

        private void SetState(LanmetoWorkOrder currentEntity, LanmetoWorkOrderStates newLanmetoWorkOrderState)
        {
            currentEntity.LanmetoWorkOrderState = newLanmetoWorkOrderState;
            // The code row is found by LanmetoWorkOrderStateCOID, read after the state was
            // assigned; First throws when no Code has that id.
            currentEntity.LanmetoWorkOrderStateCode = masterContext.Codes.First(c => c.CodeId == currentEntity.LanmetoWorkOrderStateCOID);
        }

        /// <summary>
        /// A new execution defaults to Home location and normal work billing, and starts
        /// WaitingForApproval so it is not invoiced until approved.
        /// </summary>
        public static LanmetoWorkExecution CreateWorkExecution()
        {
            return new LanmetoWorkExecution()
            {
                LanmetoWorkExecutionLocationCOID = (int)LanmetoWorkExecutionLocations.Home,
                WorkSalesDetailTypeCOID = (int)SalesDetailTypes.Normal,
                LanmetoWorkExecutionDetails = new List<LanmetoWorkExecutionDetail>(),
                InvoicingState = InvoicingStates.WaitingForApproval
            };
        }

        public static ActionResult ValidateWorkExecution(LanmetoWorkExecution currentEntity)
        {
            // A COID of 0 means the field was never chosen and each such field gets its own error.
            ActionResult result = new ActionResult() { IsSucces = true };

            if (currentEntity.LanmetoWorkExecutionLocationCOID == 0)
                result.SetError("LanmetoWorkExecutionLocationCOID", "Locatie ontbreekt");
            if (currentEntity.LanmetoWorkExecutionTypeCOID == 0)
                result.SetError("LanmetoWorkExecutionTypeCOID", "Type ontbreekt");
            if (currentEntity.UserId == 0)
                result.SetError("UserId", "Technieker invullen aub");
            // The start must lie between 1 January 2000 and now; the end is checked only when the
            // start is valid, and must be strictly after it.
            if (currentEntity.DatetTimeFrom < new DateTime(2000,1,1) || currentEntity.DatetTimeFrom > DateTime.Now)
                result.SetError("DatetTimeFrom", "Begin datum is ongeldig");
            else if (currentEntity.DatetTimeTo <= currentEntity.DatetTimeFrom)
                result.SetError("DatetTimeTo", "Einduur is ongeldig");
            if (currentEntity.TravelSalesDetailTypeCOID == 0)
                result.SetError("TravelSalesDetailTypeCOID", "Reis te factureren invullen aub");
            if (currentEntity.LanmetoWorkExecutionResultCOID == 0)
                result.SetError("LanmetoWorkExecutionResultCOID", "Resultaat van de interventie invullen aub");

            return result;
        }

        /// <summary>
        /// The detail type defaults to Normal, the only type GenerateInvoice bills.
        /// </summary>
        public static LanmetoWorkExecutionDetail CreateWorkExecutionDetail(SalesDetailTypes SalesDetailType = SalesDetailTypes.Normal)
        {
            return new LanmetoWorkExecutionDetail() { SalesDetailTypeCOID = (int)SalesDetailType };
        }
    }
}
