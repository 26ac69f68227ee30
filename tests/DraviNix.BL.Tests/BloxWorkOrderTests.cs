using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// A Blox work order paid at the till: Blox's answers come from a listener on this machine,
    /// its address set as the till's Blox parameter.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class BloxWorkOrderTests
    {
        private readonly BackOffice backOffice;

        public BloxWorkOrderTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        [Fact]
        public void AWorkOrderIsAddedToTheSaleAtItsTotalExVat()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var address = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
            socket.Stop();
            using (var blox = new HttpListener())
            {
                blox.Prefixes.Add(address);
                blox.Start();
                // The search finds the work order; its two articles come to 2 x 25.00 + 50.00 ex VAT.
                var answering = Task.Run(() =>
                {
                    for (int request = 0; request < 2; request++)
                    {
                        var call = blox.GetContext();
                        var body = Encoding.UTF8.GetBytes(call.Request.Url.AbsolutePath == "/workOrder/Search"
                            ? @"{ ""items"": [ { ""id"": 7, ""workOrderSerial"": ""WB-1001"", ""createDate"": ""2026-12-01T10:00:00"", ""name"": ""Herstelling koffiemachine"" } ] }"
                            : @"[ { ""articleId"": 0, ""Amount"": 2, ""OutputPrice"": 25, ""Discount"": 0 }, { ""articleId"": 0, ""Amount"": 1, ""OutputPrice"": 50, ""Discount"": 0 } ]");
                        call.Response.OutputStream.Write(body, 0, body.Length);
                        call.Response.Close();
                    }
                });

                using (var till = new Till((4301, address.TrimEnd('/')), (4307, backOffice.CakeId)))
                {
                    Assert.Equal("", new BloxService().AddWorkOrderToSalesTransaction("WB-1001", till.Sale, TillFixture.Logger));
                    answering.Wait();
                    // Taart carries 6 % VAT: 100.00 ex VAT is 106.00 on the ticket.
                    var line = till.Sale.SalesTransaction.SalesTransactionDetails.Single(d => d.BloxWorkOrderPayed == "WB-1001");
                    Assert.Equal((backOffice.CakeId, "Herstelling koffiemachine", 106m), (line.ProductId.Value, line.Description, line.Price.Value));
                }
            }
        }
    }
}
