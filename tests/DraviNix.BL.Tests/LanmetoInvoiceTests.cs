/*
 * Checks the two ways the Lanmeto classes make sales invoices. One is a copier contract invoiced
 * from its counter readings; the other is a service work order invoiced from one work execution.
 * Both tests build on the shared BackOfficeJobs base, run through the master database and save
 * through BL. The second test also reads the result back from a new context. Before it makes the
 * work order, the work-order test sets the work VAT parameter, the static ParameterBL working
 * environment and the default warehouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The invoices of copier contracts and of service work orders, made through BL and saved
    /// in the shop's journal.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class LanmetoInvoiceTests : BackOfficeJobs
    {
        public LanmetoInvoiceTests(TillFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void AContractIsInvoicedWithItsCopySupplement()
        {
            // Invoiced for next month; the copies count from the first of December before it.
            var invoicingDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            using (var context = new DraviNixMasterContext())
            {
                var contract = LanmetoContractBL.Create();
                (contract.CustomerId, contract.FeeMachine, contract.CopyCountBW, contract.FeeBWContractPer100, contract.FeeBWExtraPer100) = (backOffice.CustomerId, 50m, 1000, 1m, 2m);
                contract.LanmetoContractInvoices = new List<LanmetoContractInvoice>();
                // The two readings are 3500 copies apart: 13500 today minus 10000 at the earlier
                // reading.
                var machine = new ProductSerialNumber { SerialNumber = "MX-4410", CustomerId = backOffice.CustomerId, DeleteCOID = 2001, LanmetoCounters = new List<LanmetoCounter>
                {
                    new LanmetoCounter { DateTime = new DateTime(invoicingDate.Year - 1, 11, 30), BlackCounter = 10000 },
                    new LanmetoCounter { DateTime = DateTime.Today, BlackCounter = 13500 }
                } };
                context.ProductSerialNumbers.Add(machine);
                context.SaveChanges();
                // The machine is saved first, so its ProductSerialNumberId exists when the
                // contract product refers to it.
                contract.LanmetoContractProducts.Add(new LanmetoContractProduct { ProductSerialNumberId = machine.ProductSerialNumberId, LanmetoContractInvoices = new List<LanmetoContractInvoice>() });
                Assert.True(LanmetoContractBL.Validate(contract).IsSucces);
                context.LanmetoContracts.Add(contract);
                context.SaveChanges();
            }
            using (var context = new DraviNixMasterContext())
            {
                // GenerateSalesInvoices makes the invoices for the invoicing date. The test keeps
                // the one for the back office's customer, and Single fails if there is more than
                // one.
                var invoice = new LanmetoContractBL(context).GenerateSalesInvoices(invoicingDate).Single(i => i.CustomerId == backOffice.CustomerId);
                var saved = new SalesInvoiceBL(context).Save(invoice, "Contractfactuur #");
                Assert.True(saved.IsSucces, saved.Message);
                // 50.00 rent plus 1000 copies at 1.00 per 100, and 2500 copies above the volume
                // at 2.00 per 100.
                var lines = invoice.SalesInvoiceDetails.Where(d => d.Quantity != null).ToDictionary(d => d.Description, d => (d.Quantity.Value, d.PriceExVat.Value));
                // The rent line holds the 50.00 fee plus the 1000 included copies at 1.00 per 100,
                // that is 10.00, as one unit of 60.00.
                Assert.Equal((1m, 60m), lines["Huur machines"]);
                Assert.Equal((25m, 2m), lines["Copies Zwart/Wit supplement (per 100)"]);
                // 60.00 rent plus 25 x 2.00 supplement gives 110.00 ex VAT.
                Assert.Equal(110m, invoice.TotalAmountExVat);
            }
        }

        [Fact]
        public void AWorkOrderIsInvoicedForTheWorkTheTravelAndTheParts()
        {
            int workOrderId;
            // The VAT of the work, as the settings screen stores it.
            using (var context = new DraviNixMasterContext())
            {
                context.Parameters.Find(20005).ParameterValue = backOffice.VatHighId.ToString();
                context.SaveChanges();
            }
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            ParameterBL.DefaultWarehouseId = backOffice.ShopId;
            using (var context = new DraviNixMasterContext())
            {
                var workOrders = new LanmetoWorkOrderBL(context);
                var workOrder = workOrders.Create();
                (workOrder.CustomerId, workOrder.Description) = (backOffice.CustomerId, "Papierlade klemt");
                Assert.False(LanmetoWorkOrderBL.Validate(workOrder).HasErrors);
                Assert.True(workOrders.Save(workOrder).IsSucces);

                // One hour's work, 7 km away, and a part of 25.00.
                var execution = LanmetoWorkOrderBL.CreateWorkExecution();
                // The execution runs from 09:00 to 10:00 on the previous day, one hour in all.
                execution.DatetTimeFrom = DateTime.Today.AddHours(-15);
                execution.DatetTimeTo = DateTime.Today.AddHours(-14);
                (execution.UserId, execution.User, execution.TravelDistance) = (backOffice.UserId, context.Users.Find(backOffice.UserId), 7);
                execution.LanmetoWorkExecutionTypeCOID = (int)LanmetoWorkExecutionTypes.Repair;
                execution.LanmetoWorkExecutionResultCOID = (int)LanmetoWorkExecutionResults.Solved;
                execution.LanmetoWorkExecutionResultCode = context.Codes.Find((int)LanmetoWorkExecutionResults.Solved);
                execution.TravelSalesDetailTypeCOID = (int)SalesDetailTypes.Normal;
                var part = LanmetoWorkOrderBL.CreateWorkExecutionDetail();
                (part.ProductId, part.Description, part.Quantity, part.PriceExVat) = (backOffice.CakeId, "Rol papierinvoer", 1, 25m);
                execution.LanmetoWorkExecutionDetails.Add(part);
                Assert.True(LanmetoWorkOrderBL.ValidateWorkExecution(execution).IsSucces);
                workOrder.LanmetoWorkExecutions.Add(execution);
                var saved = workOrders.Save(workOrder);
                Assert.True(saved.IsSucces, saved.Message);
                // The order is approved for invoicing after it is saved and before GenerateInvoice
                // is called.
                workOrders.ApproveForInvoicing(workOrder);
                workOrderId = workOrder.LanmetoWorkOrderId;

                var invoice = workOrders.GenerateInvoice(workOrder);
                // 80.00 for the hour of work, 30.00 travel for 7 km and the 25.00 part add up to
                // 135.00 ex VAT. A SalesInvoiceId other than 0 shows the invoice was stored.
                Assert.Equal(135m, invoice.TotalAmountExVat);
                Assert.NotEqual(0, invoice.SalesInvoiceId);
            }
            using (var context = new DraviNixMasterContext())
            {
                // The include path loads each execution with its invoice and the invoice lines
                // from the new context.
                var workOrder = context.LanmetoWorkOrders.Include("LanmetoWorkExecutions.SalesInvoice.SalesInvoiceDetails").Single(w => w.LanmetoWorkOrderId == workOrderId);
                var execution = workOrder.LanmetoWorkExecutions.Single();
                // Keys each priced line by description, with quantity times unit price ex VAT as
                // its value.
                var lines = execution.SalesInvoice.SalesInvoiceDetails.Where(d => d.PriceExVat != null).ToDictionary(d => d.Description, d => d.Quantity.Value * d.PriceExVat.Value);
                Assert.Equal(new Dictionary<string, decimal> { { "Werkuren", 80m }, { "Verplaatsingsvergoeding", 30m }, { "Rol papierinvoer", 25m } }, lines);
                // Invoicing is expected to mark the execution Invoiced and close the work order.
                Assert.Equal(InvoicingStates.Invoiced, execution.InvoicingState);
                Assert.Equal(LanmetoWorkOrderStates.Closed, workOrder.LanmetoWorkOrderState);
            }
        }
    }
}
