/*
 * Talks to an FDM server. It downloads a key file with the stored credentials, builds a client
 * from it, turns sales and clock-on/off actions into events that the client hashes and signs, and
 * reports drawer openings to it. GetClient must run before NoOperation, HashAndSignTransaction,
 * StartStopShift or OpenDrawer, since they all use the client it stores, and it reuses a key file
 * already downloaded. The VAT rates A to D must be set before signing, as they are sent with each
 * sale and classify every product line. GetXYReport fetches a day's report over plain HTTP without
 * the client.
 */
using FDM.Client;
using DraviNix.Data;
using DraviNix.GenericData;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace DraviNixFDM
{
	public class Helper
	{
		public string UserName { get; set; }
		public string PassWord { get; set; }
		public string FdmServerAddress { get; set; }
		public int FdmServerPort { get; set; }
		public string PassPhrase { get; set; }
		public Languages Language { get; set; }

		public string PosSerial { get; set; }
		public string TerminalId { get; set; }
		public string TerminalName { get; set; }

		/// <summary>
		/// Each rate is sent with a sale as a float, and GetVatRate also matches it exactly to pick
		/// a line's letter.
		/// </summary>
		public decimal VatRateA { get; set; }
		public decimal VatRateB { get; set; }
		public decimal VatRateC { get; set; }
		public decimal VatRateD { get; set; }

		public Helper() { }

		public Helper(string FdmServerAddress, int FdmServerPort, string UserName, string PassWord)
		{

			this.FdmServerAddress = FdmServerAddress;
			this.FdmServerPort = FdmServerPort;
			this.UserName = UserName;
			this.PassWord = PassWord;
		}

		KeyFile keyFile;
		FDMClient fdmClient;
		public void GetKeyFile()
		{
			keyFile = KeyFile.DownloadFromServer(FdmServerAddress, FdmServerPort, UserName, PassWord, PassPhrase);

		}
		public NoOperationResult GetClient()
		{
			if (keyFile == null)
				GetKeyFile();

			if (keyFile == null)
				throw new Exception($"Error downloading the key file");

			// Rebuilds the client on each call, then sends a no-operation event as a round trip
			// whose result is returned.
			fdmClient = FDMClient.CreateClient(keyFile, Language);
			return NoOperation();
		}
		public NoOperationResult NoOperation()
		{
			NoOperationEvent ope = new NoOperationEvent(this.PosSerial, TerminalId, TerminalName, DateTime.Now);
			var x = fdmClient.NOP(ope);
			return x;

		}

		public enum EventTypes
		{
			Sale,
			Training,
			ProForma
		}

		public enum TransactionTypes
		{
			Normal,
			Refund
		}

		public PosEventSignResult HashAndSignTransaction(
			SalesTransaction salesTransaction,
			EventTypes EventType)
		{
			// InszNumber is used first and BisNumber when it is null; the name is the last name in
			// upper case, a space and the first name.
			string UserId = salesTransaction.ClosingUser.InszNumber ?? salesTransaction.ClosingUser.BisNumber;
			string UserName = salesTransaction.ClosingUser.Name.ToUpper() + " " + salesTransaction.ClosingUser.FirstName;
			int TransactionNumber = salesTransaction.SalesTicketNumber;

			PosEvent fdmevent = new PosEvent(this.PosSerial, TerminalId, TerminalName, UserId, UserName, TransactionNumber, DateTime.Now);
			fdmevent.IsRefund = salesTransaction.IsRefund;
			// Sale gives a finalized, non-training event, Training a finalized training event, and
			// ProForma a non-finalized one.
			fdmevent.IsTrainingMode = EventType == EventTypes.Training;
			fdmevent.IsFinalized = EventType != EventTypes.ProForma;
			fdmevent.DrawerOpen = true;
			fdmevent.SetVatRate((float)VatRateA, (float)VatRateB, (float)VatRateC, (float)VatRateD);

			// Only product lines not in the Deleted state are sent as products.
			foreach (SalesTransactionDetail std in salesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product && std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted))
			{
				VatRates vatRate = GetVatRate(std.VatRate);

				// Convert.ToInt32 rounds the quantity to the nearest whole number with halves to
				// even, so 2.5 becomes 2 and 1.5 becomes 2.
				var li = new ProductLine(std.Product.ProductCode, std.Description, Convert.ToInt32(std.Quantity), std.LineTotalGross, vatRate);
				// A null rate or amount counts as zero; the discount sent is gross minus net, so
				// 10.00 gross and 9.00 net give 1.00.
				if (std.DiscountRate.GetValueOrDefault() != 0 || std.DiscountAmount.GetValueOrDefault() != 0)
				{
					string SorE = std.DiscountRate != 0 ? "%" : "€";
					var _d = new DiscountLine { DiscountId = "LineDiscount", 
						DiscountName = "Lijn korting " + SorE, 
						DiscountAmount = (std.LineTotalGross - std.LineTotalNet), 
						DiscountType = DiscountTypes.Line 
					};
					li.Discounts.Add(_d);
				}

				// The line's share of the transaction-wide amount discount goes as a separate
				// total discount; the rate-based share below works the same way.
				if (std.DiscountAmountAssignedFromDiscountAmount != 0)
				{
					var _d2 = new DiscountLine
					{
						DiscountId = "GlobalDiscountFromAmount",
						DiscountName =$"Globale korting {salesTransaction.GlobalDiscountAmount}€",
						DiscountAmount = std.DiscountAmountAssignedFromDiscountAmount,
						DiscountType = DiscountTypes.Tot
					};
					li.Discounts.Add(_d2);
				}

				if (std.DiscountAmountAssignedFromDiscountRate !=0)
				{
					var _d2 = new DiscountLine
					{
						DiscountId = "GlobalDiscountFromRate",
						DiscountName = $"Globale korting {salesTransaction.GlobalDiscountRate}%",
						DiscountAmount = std.DiscountAmountAssignedFromDiscountRate,
						DiscountType = DiscountTypes.Tot
					};
					li.Discounts.Add(_d2);
				}




				if (std.Product.ProductCategory != null)
				{
					li.ProductGroupName = std.Product.ProductCategory.Description;
					li.ProductGroupId = std.Product.ProductCategory.ProductFamilyId.ToString();
				}
				else
				{
					li.ProductGroupName = "Diversen";
					li.ProductGroupId = "999999";
				}
				fdmevent.Products.Add(li);

			}

			// Every non-deleted payment is sent as cash with count 1; AmountPayed.Value throws
			// InvalidOperationException when the amount is null.
			foreach (SalesTransactionDetail std in salesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment && std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted))
			{
				var pl = new PaymentLine(std.PaymentMethodId.ToString(),
					std.Description,
					PaymentTypes.Cash,
					1,
					std.AmountPayed.Value );
				fdmevent.Payments.Add(pl);
			}

			PosEventSignResult result = fdmClient.HashAndSign(fdmevent);
			return result;
		}
		public PosEventSignResult StartStopShift(User SelectedUser, ClockingTypes ClockingType, int TransactionNumber)
		{


			ClockOnOffEvent ce = new ClockOnOffEvent(this.PosSerial, TerminalId, TerminalName,SelectedUser.InszNumber ?? SelectedUser.BisNumber, $"{SelectedUser}", TransactionNumber, DateTime.Now, ClockingType: ClockingType);
			PosEventSignResult result2 = fdmClient.HashAndSign(ce);
			return result2;
		}

		/// <summary>
		/// Compares in the order A, B, C, D, so with equal rates the earlier letter wins. With A
		/// 21, B 12, C 6 and D 0, a rate of 6 gives C and 9 gives NotSet.
		/// </summary>
		private VatRates GetVatRate(decimal vatRate)
		{
			if (vatRate == VatRateA)
				return VatRates.A;
			else if (vatRate == VatRateB)
				return VatRates.B;
			else if (vatRate == VatRateC)
				return VatRates.C;
			else if (vatRate == VatRateD)
				return VatRates.D;
			else
				return VatRates.NotSet;
		}

		public string GetXYReport(DateTime Date)
		{

			// The date goes into the path as yyyyMMdd, and the credentials go in a Basic
			// Authorization header.
			HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create($"http://{FdmServerAddress}:{FdmServerPort}/client/XZReports/{Date:yyyyMMdd}");
			req.ContentType = "application/json";
			req.Method = "GET";
			string authInfo = "BASIC " + Base64Encode(UserName + ":" + PassWord);

			req.Headers.Add("Authorization", authInfo);
			req.Headers.Add("Accept-Language", "nl");

			// GetResponse throws a WebException on an error status, and the body is returned
			// unparsed as a string.
			WebResponse response = req.GetResponse();
			string responseFromServer = string.Empty;
			using (Stream dataStream = response.GetResponseStream())
			{

				using (StreamReader reader = new StreamReader(dataStream))
				{

					responseFromServer = reader.ReadToEnd();
				}
			}
			return responseFromServer;
		}

		/// <summary>
		/// Encodes the UTF-8 bytes as base64; "a:b" gives "YTpi".
		/// </summary>
		public static string Base64Encode(string plainText)
		{
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(plainTextBytes);
		}


		public ActionResult OpenDrawer(User SelectedUser)
		{
			ActionResult result = new ActionResult();
			OpenDrawerResult res = null;
			OpenDrawerEvent ev;
			try
			{
				// An OpenDrawerException from building the event or from the client call becomes
				// an error on the result; other exceptions propagate.
				ev = new OpenDrawerEvent(this.PosSerial, TerminalId, TerminalName, DateTime.Now, SelectedUser.InszNumber ?? SelectedUser.BisNumber, SelectedUser.FullName);
				 res = fdmClient.OpenDrawer(ev);



				if (res.HasErrors)
				{
					// Each FDM error is added under the key OpenDrawer, and IsSucces is set only
					// when there are none.
					res.Errors.ToList().ForEach(e => { result.SetError("OpenDrawer", e.ErrorMessage); });
				}
				else
					result.IsSucces = true;
			}
			catch (OpenDrawerException exc)
			{
				
					result.SetError("OpenDrawer", $"Fout bij de registratie van het openen van de lade in de FDM - {exc.Message}");
			

			}
			result.AdditionalInfo = res;
			return result; ;
		}
	}
}
