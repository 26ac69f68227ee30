/*
 * Parses a semicolon-separated fiscal report export into a list of FiscalData objects, one per
 * report found in the input. ParseCSVData trims a fixed wrapper from the input text and splits it
 * into records. It then dispatches each record on its numeric type code to fill either the current
 * report or the most recent operator or drawer. Those operator and drawer "current" pointers are
 * static fields, so they are kept between calls and shared by every caller. Records must therefore
 * arrive in order: a report start before its sections, an operator before its shifts and totals, a
 * drawer before its operators and payments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DraviNixFDM
{
	/// <summary>
	/// Holds one parsed report: header values, the column titles printed for each section, the
	/// detail lists for each section, and the counters from records 60 to 66.
	/// </summary>
	public class FiscalData
	{
		/// <summary>
		/// Creates every list up front so the parser can Add to them without null checks; if a
		/// caller later sets one of these public lists to null, adding to it throws.
		/// </summary>
		public FiscalData()
		{
			OperatorDetails = new List<OperatorDetail>();
			ProductGroupDetails = new List<ProductGroupDetail>();
			PaymentDetails = new List<PaymentDetail>();
			DiscountDetails = new List<DiscountDetail>();
			TerminalDetails = new List<TerminalDetail>();
			DrawerDetails = new List<DrawerDetail>();
			InvoiceDetails = new List<InvoiceDetail>();
			VatDetails = new List<VatDetail>();
		}

		/// <summary>
		/// Not filled by ParseCSVData; it keeps its default value unless a caller assigns it.
		/// </summary>
		DateTime downloadStart;
		public DateTime DownloadStart
		{
			get { return downloadStart; }
			set { downloadStart = value; }
		}

		/// <summary>
		/// Read from column 2 of record type 1; column 1 of that record is not used.
		/// </summary>
		string xZIndicator;

		public string XZIndicator
		{
			get { return xZIndicator; }
			set { xZIndicator = value; }
		}
		/// <summary>
		/// Stays 0 when column 3 of the report start record is empty, and that 0 is then the number
		/// placed into both formatted titles.
		/// </summary>
		int reportNumber;

		public int ReportNumber
		{
			get { return reportNumber; }
			set { reportNumber = value; }
		}
		string fDMProductionNumber;

		public string FDMProductionNumber
		{
			get { return fDMProductionNumber; }
			set { fDMProductionNumber = value; }
		}
		string financialReportTitle;

		public string FinancialReportTitle
		{
			get { return financialReportTitle; }
			set { financialReportTitle = value; }
		}
		string userReportTitle;

		public string UserReportTitle
		{
			get { return userReportTitle; }
			set { userReportTitle = value; }
		}
		DateTime reportDateTime;

		public DateTime ReportDateTime
		{
			get { return reportDateTime; }
			set { reportDateTime = value; }
		}
		string companyName;

		public string CompanyName
		{
			get { return companyName; }
			set { companyName = value; }
		}
		string companyVatNumber;

		public string CompanyVatNumber
		{
			get { return companyVatNumber; }
			set { companyVatNumber = value; }
		}
		string terminalTitle;

		public string TerminalTitle
		{
			get { return terminalTitle; }
			set { terminalTitle = value; }
		}
		string periodTitle;

		public string PeriodTitle
		{
			get { return periodTitle; }
			set { periodTitle = value; }
		}
		/// <summary>
		/// Gets one entry per record type 11, in input order.
		/// </summary>
		List<TerminalDetail> terminalDetails;

		public List<TerminalDetail> TerminalDetails
		{
			get { return terminalDetails; }
			set { terminalDetails = value; }
		}
		/// <summary>
		/// Column title from record 20. It is separate from TurnOverTitle further down, which comes
		/// from the drawer section header (record 200, column 5).
		/// </summary>
		string turnoverTitle;

		public string TurnoverTitle
		{
			get { return turnoverTitle; }
			set { turnoverTitle = value; }
		}
		string salesTurnOverTitle;

		public string SalesTurnOverTitle
		{
			get { return salesTurnOverTitle; }
			set { salesTurnOverTitle = value; }
		}
		string refundTurnOverTitle;

		public string RefundTurnOverTitle
		{
			get { return refundTurnOverTitle; }
			set { refundTurnOverTitle = value; }
		}
		string totalTurnOverTitle;

		public string TotalTurnOverTitle
		{
			get { return totalTurnOverTitle; }
			set { totalTurnOverTitle = value; }
		}
		/// <summary>
		/// Report-level product group totals from record 21; product groups listed under an
		/// operator (record 121) go to that OperatorDetail instead.
		/// </summary>
		List<ProductGroupDetail> productGroupDetails;

		public List<ProductGroupDetail> ProductGroupDetails
		{
			get { return productGroupDetails; }
			set { productGroupDetails = value; }
		}
		/// <summary>
		/// Private setter, so only ParseCSVData fills it (record 22).
		/// </summary>
		string productGroupTurnoverFooter;

		public string ProductGroupTurnoverFooter
		{
			get { return productGroupTurnoverFooter; }
			private set
			{
				productGroupTurnoverFooter = value;
			}

		}
		string paymentTypeTitle;

		public string PaymentTypeTitle
		{
			get { return paymentTypeTitle; }
			set { paymentTypeTitle = value; }
		}
		string paymentValueTitle;

		public string PaymentValueTitle
		{
			get { return paymentValueTitle; }
			set { paymentValueTitle = value; }
		}
		/// <summary>
		/// Filled by record 31, which sets only PaymentID, PaymentName and Amount on each entry.
		/// </summary>
		List<PaymentDetail> paymentDetails;

		public List<PaymentDetail> PaymentDetails
		{
			get { return paymentDetails; }
			set { paymentDetails = value; }
		}

		string vatRateTitle;
		public string VatRateTitle
		{
			get { return vatRateTitle; }
			set { vatRateTitle = value; }
		}

		string salesBaseTitle;
		public string SalesBaseTitle
		{
			get { return salesBaseTitle; }
			set { salesBaseTitle = value; }
		}
		string refundsBaseTitle;
		public string RefundsBaseTitle
		{
			get { return refundsBaseTitle; }
			set { refundsBaseTitle = value; }
		}

		string vatTitle;
		public string VatTitle
		{
			get { return vatTitle; }
			set { vatTitle = value; }
		}

		string totalTitle;
		public string TotalTitle
		{
			get { return totalTitle; }
			set { totalTitle = value; }
		}

		/// <summary>
		/// Private setter; filled from column 6 of record 40.
		/// </summary>
		string totalAmountTitle;
		public string TotalAmountTitle
		{
			get { return totalAmountTitle; }
			private set { totalAmountTitle = value; }
		}

		/// <summary>
		/// One entry per record 41; the VAT rate is kept as text exactly as it appears in the
		/// input.
		/// </summary>
		List<VatDetail> vatDetails;
		public List<VatDetail> VatDetails
		{
			get { return vatDetails; }
			set { vatDetails = value; }
		}

		string vatTotalFooter;
		public string VatTotalFooter
		{
			get { return vatTotalFooter; }
			private set { vatTotalFooter = value; }
		}



		string discountTitle;
		public string DiscountTitle
		{
			get { return discountTitle; }
			set { discountTitle = value; }
		}


		string usageCountTitle;
		public string UsageCountTitle
		{
			get { return usageCountTitle; }
			set { usageCountTitle = value; }
		}

		string amountTitle;
		public string AmountTitle
		{
			get { return amountTitle; }
			set { amountTitle = value; }
		}

		string voidCountTitle;
		public string VoidCountTitle
		{
			get { return voidCountTitle; }
			set { voidCountTitle = value; }
		}

		string amountVoidTitle;
		public string AmountVoidTitle
		{
			get { return amountVoidTitle; }
			set { amountVoidTitle = value; }
		}

		string totalDiscountTitle;
		public string TotalDiscountTitle
		{
			get { return totalDiscountTitle; }
			set { totalDiscountTitle = value; }
		}

		List<DiscountDetail> discountDetails;
		public List<DiscountDetail> DiscountDetails
		{
			get { return discountDetails; }
			set { discountDetails = value; }
		}

		string discountTotalFooter;
		public string DiscountTotalFooter
		{
			get { return discountTotalFooter; }
			private set { discountTotalFooter = value; }
		}

		string invoiceTitle;
		public string InvoiceTitle
		{
			get { return invoiceTitle; }
			set { invoiceTitle = value; }
		}

		string invoiceCountTitle;
		public string InvoiceCountTitle
		{
			get { return invoiceCountTitle; }
			set { invoiceCountTitle = value; }
		}
		string invoiceAmountTitle;
		public string InvoiceAmountTitle
		{
			get { return invoiceAmountTitle; }
			set { invoiceAmountTitle = value; }
		}

		List<InvoiceDetail> invoiceDetails;
		public List<InvoiceDetail> InvoiceDetails
		{
			get { return invoiceDetails; }
			set { invoiceDetails = value; }
		}

		string invoiceTotalFooter;
		public string InvoiceTotalFooter
		{
			get { return invoiceTotalFooter; }
			private set { invoiceTotalFooter = value; }
		}



		string vatReceiptCountTitle;
		public string VatReceiptCountTitle
		{
			get { return vatReceiptCountTitle; }
			set { vatReceiptCountTitle = value; }
		}

		/// <summary>
		/// Records 60 to 66 each carry a title in column 1 and a count in column 2; records 63 to
		/// 66 also carry a turnover amount in column 3.
		/// </summary>
		int vatReceiptCount;
		public int VatReceiptCount
		{
			get { return vatReceiptCount; }
			set { vatReceiptCount = value; }
		}


		string refundCountTitle;
		public string RefundCountTitle
		{
			get { return refundCountTitle; }
			set { refundCountTitle = value; }
		}

		int refundCount;
		public int RefundCount
		{
			get { return refundCount; }
			set { refundCount = value; }
		}

		string openDrawerCountTitle;
		public string OpenDrawerCountTitle
		{
			get { return openDrawerCountTitle; }
			set { openDrawerCountTitle = value; }
		}

		int openDrawerCount;
		public int OpenDrawerCount
		{
			get { return openDrawerCount; }
			set { openDrawerCount = value; }
		}

		string lineVoidCountTitle;
		public string LineVoidCountTitle
		{
			get { return lineVoidCountTitle; }
			set { lineVoidCountTitle = value; }
		}

		int lineVoidCount;
		public int LineVoidCount
		{
			get { return lineVoidCount; }
			set { lineVoidCount = value; }
		}

		decimal lineVoidTurnOver;
		public decimal LineVoidTurnOver
		{
			get { return lineVoidTurnOver; }
			set { lineVoidTurnOver = value; }
		}

		string proformaCountTitle;
		public string ProformaCountTitle
		{
			get { return proformaCountTitle; }
			set { proformaCountTitle = value; }
		}

		int proformaCount;
		public int ProformaCount
		{
			get { return proformaCount; }
			set { proformaCount = value; }
		}

		decimal proFormaTurnOver;
		public decimal ProFormaTurnOver
		{
			get { return proFormaTurnOver; }
			set { proFormaTurnOver = value; }
		}

		string trainingCountTitle;
		public string TrainingCountTitle
		{
			get { return trainingCountTitle; }
			set { trainingCountTitle = value; }
		}


		int trainingCount;
		public int TrainingCount
		{
			get { return trainingCount; }
			set { trainingCount = value; }
		}

		decimal trainingTurnOver;
		public decimal TrainingTurnOver
		{
			get { return trainingTurnOver; }
			set { trainingTurnOver = value; }
		}

		string simplifiedVatReceiptCountTitle;
		public string SimplifiedVatReceiptCountTitle
		{
			get { return simplifiedVatReceiptCountTitle; }
			set { simplifiedVatReceiptCountTitle = value; }
		}

		int simplifiedVatReceiptCount;
		public int SimplifiedVatReceiptCount
		{
			get { return simplifiedVatReceiptCount; }
			set { simplifiedVatReceiptCount = value; }
		}

		decimal simplifiedVatReceiptTurnOver;
		public decimal SimplifiedVatReceiptTurnOver
		{
			get { return simplifiedVatReceiptTurnOver; }
			set { simplifiedVatReceiptTurnOver = value; }
		}

		/// <summary>
		/// Filled only by record 100. Operators created by record 202 go into the current drawer's
		/// OperatorDetails, not into this list.
		/// </summary>
		List<OperatorDetail> operatorDetails;
		public List<OperatorDetail> OperatorDetails
		{
			get { return operatorDetails; }
			set { operatorDetails = value; }
		}

		string drawerTitle;

		public string DrawerTitle
		{
			get { return drawerTitle; }
			set { drawerTitle = value; }
		}
		string paymentTitle;

		public string PaymentTitle
		{
			get { return paymentTitle; }
			set { paymentTitle = value; }
		}
		string declaredTitle;

		public string DeclaredTitle
		{
			get { return declaredTitle; }
			set { declaredTitle = value; }
		}
		/// <summary>
		/// Column title from the drawer section header (record 200, column 5); not the same
		/// property as TurnoverTitle.
		/// </summary>
		string turnOverTitle;

		public string TurnOverTitle
		{
			get { return turnOverTitle; }
			set { turnOverTitle = value; }
		}
		string transferInOutTitle;

		public string TransferInOutTitle
		{
			get { return transferInOutTitle; }
			set { transferInOutTitle = value; }
		}
		string lastTransactionDateTitle;

		public string LastTransactionDateTitle
		{
			get { return lastTransactionDateTitle; }
			set { lastTransactionDateTitle = value; }
		}
		string totalDrawerTitle;

		public string TotalDrawerTitle
		{
			get { return totalDrawerTitle; }
			set { totalDrawerTitle = value; }
		}

		/// <summary>
		/// One entry per record 201; each drawer then collects the 202 and 203 records that follow
		/// it.
		/// </summary>
		List<DrawerDetail> drawerDetails;

		public List<DrawerDetail> DrawerDetails
		{
			get { return drawerDetails; }
			set { drawerDetails = value; }
		}

		/// <summary>
		/// Private setter; filled from column 1 of record 32.
		/// </summary>
		string paymentTotalFooter;
		public string PaymentTotalFooter
		{
			get { return paymentTotalFooter; }
			private set { paymentTotalFooter = value; }
		}

		/// <summary>
		/// Joins a date column and a time column into one value, returning null when the date
		/// column is null or empty, whatever the time column holds.
		/// </summary>
		private static DateTime? ConvertToDateTime(string Date, string Time)
		{
			if (string.IsNullOrEmpty(Date))
				return null;

			// Parsing uses Belgian Dutch conventions, so the day comes before the month in numeric
			// dates, whatever the machine's own culture is.
			CultureInfo culture = new CultureInfo("nl-be");
			// A null Time concatenates as an empty string; text that cannot be read as a date and
			// time throws FormatException.
			return Convert.ToDateTime(string.Concat(Date, " ", Time), culture);
		}

		/// <summary>
		/// Builds one FiscalData per record of type 1. Every later record updates that report, or
		/// its current operator or drawer, until the next type 1 record starts a new one. Any
		/// malformed record throws, and no partial list is returned: bad numbers or dates, too few
		/// columns, a required date that is empty, or a section record before its parent record.
		/// </summary>
		public static List<FiscalData> ParseCSVData(string JSON)
		{
			List<FiscalData> Result = new List<FiscalData>();

			// Stays null until the first record of type 1; a report-level record that arrives
			// before it throws NullReferenceException.
			FiscalData data = null;

			// Drops the first 31 and the last 2 characters, then splits on the four-character text
			// backslash, r, backslash, n (not real line breaks). For example, a 100-character
			// input keeps characters 31 through 97. Input shorter than 33 characters throws
			// ArgumentOutOfRangeException, and empty records are discarded.
			string[] FdmGegevensPreliminary = JSON.Substring(31, JSON.Length - 31 - 2).Split(new string[] { "\\r\\n" }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string s in FdmGegevensPreliminary)
			{
				// Empty columns are kept so field positions stay fixed; "a;;b" gives three
				// columns, the middle one empty.
				string[] columns = s.Split(new string[] { ";" }, StringSplitOptions.None);
				// A non-numeric type code throws FormatException. A numeric code with no matching
				// enum member still casts, matches no case, and the record is skipped.
				FdmRecordTypes rt = (FdmRecordTypes)Convert.ToInt32(columns[0]);

				switch (rt)
				{
					// A new report begins here; all report-level records that follow are written
					// into this instance.
					case FdmRecordTypes.FinancialReportStart:
						data = new FiscalData();
						Result.Add(data);
						data.XZIndicator = columns[2];
						// Only a non-empty column 3 is converted; an empty one leaves ReportNumber
						// at 0.
						if (!string.IsNullOrEmpty(columns[3])) data.ReportNumber = Convert.ToInt32(columns[3]);
						data.FDMProductionNumber = columns[4];
						// Column 5 is used as a format string with the report number as {0}; for
						// example "Z report {0}" with ReportNumber 12 becomes "Z report 12". A
						// stray brace in the column text throws FormatException.
						data.FinancialReportTitle = string.Format(columns[5], data.ReportNumber);
						data.UserReportTitle = string.Format(columns[6], data.ReportNumber);
						// .Value throws InvalidOperationException when the date column is empty,
						// because ConvertToDateTime then returns null.
						data.ReportDateTime = ConvertToDateTime(columns[7], columns[8]).Value;
						break;

					case FdmRecordTypes.CompanyName:
						data.CompanyName = columns[1];
						break;

					case FdmRecordTypes.VATNumber:
						data.CompanyVatNumber = columns[1];
						break;
					// Only columns 2 and 3 are read; section header records keep their titles from
					// column 2 onward.
					case FdmRecordTypes.SelectionCriteria:
						data.TerminalTitle = columns[2];
						data.PeriodTitle = columns[3];

						break;
					// Both period dates are required: an empty date column throws through .Value.
					case FdmRecordTypes.TerminalId:
						TerminalDetail td = new TerminalDetail
						{
							ProductionNumber = columns[1],
							TerminalID = columns[2],
							TerminalName = columns[3],
							PeriodStart = ConvertToDateTime(columns[4], columns[5]).Value,
							PeriodEnd = ConvertToDateTime(columns[6], columns[7]).Value
						};
						data.TerminalDetails.Add(td);

						break;
					case FdmRecordTypes.Turnover:
						data.TurnoverTitle = columns[2];
						data.SalesTurnOverTitle = columns[3];
						data.RefundTurnOverTitle = columns[4];
						data.TotalTurnOverTitle = columns[5];
						break;
					// The pgd variable declared here is in scope for the whole switch and is
					// reused by the TurnOverList case below.
					case FdmRecordTypes.Turnover_Line:
						ProductGroupDetail pgd = new ProductGroupDetail();
						data.ProductGroupDetails.Add(pgd);
						pgd.ProductGroupID = columns[1];
						pgd.ProductGroupName = columns[2]; ;
						// Convert.ToDecimal uses the current thread culture, not the nl-be culture
						// used for dates. Under a culture with "." as decimal point and "," as
						// thousands separator, "12,50" becomes 1250 rather than 12.50.
						pgd.SalesTurnOver = Convert.ToDecimal(columns[3]);
						pgd.RefundTurnOver = Convert.ToDecimal(columns[4]);
						break;

					case FdmRecordTypes.Turnover_Line_Footer:
						data.ProductGroupTurnoverFooter = columns[1];
						break;
					case FdmRecordTypes.Payment:
						data.PaymentTypeTitle = columns[2];
						data.PaymentValueTitle = columns[3];
						break;
					// The pt variable declared here is reused by the PaymentList and
					// PaymentList_Unformatted cases.
					case FdmRecordTypes.PaymentLine:
						var pt = new PaymentDetail();
						pt.PaymentID = columns[1];
						pt.PaymentName = columns[2];
						pt.Amount = Convert.ToDecimal(columns[3]);
						data.PaymentDetails.Add(pt);
						break;
					case FdmRecordTypes.PaymentFooter:
						data.PaymentTotalFooter = columns[1];
						break;

					// Column titles for the VAT table; columns 2 to 6 line up with value columns 1
					// to 5 of record 41.
					case FdmRecordTypes.Vat:
						data.VatRateTitle = columns[2];
						data.SalesBaseTitle = columns[3];
						data.RefundsBaseTitle = columns[4];
						data.VatTitle = columns[5];
						data.TotalAmountTitle = columns[6];
						break;

					case FdmRecordTypes.VatLine:
						var vd = new VatDetail
						{
							VatRate = columns[1],
							SalesBase = Convert.ToDecimal(columns[2]),
							RefundsBase = Convert.ToDecimal(columns[3]),
							VatAmount = Convert.ToDecimal(columns[4]),
							TotalAmount = Convert.ToDecimal(columns[5])
						};
						data.VatDetails.Add(vd);
						break;

					case FdmRecordTypes.VatFooter:
						data.VatTotalFooter = columns[1];
						break;

					// Column titles 2 to 7 line up with DiscountLine value columns 1 to 7: usage
					// count and void count are integers, the others are decimals.
					case FdmRecordTypes.Discount:
						data.DiscountTitle = columns[2];
						data.UsageCountTitle = columns[3];
						data.AmountTitle = columns[4];
						data.VoidCountTitle = columns[5];
						data.AmountVoidTitle = columns[6];
						data.TotalDiscountTitle = columns[7];
						break;

					case FdmRecordTypes.DiscountLine:
						var dd = new DiscountDetail
						{
							DiscountID = columns[1],
							DiscountName = columns[2],
							UsageCount = Convert.ToInt32(columns[3]),
							Amount = Convert.ToDecimal(columns[4]),
							VoidCount = Convert.ToInt32(columns[5]),
							AmountVoid = Convert.ToDecimal(columns[6]),
							TotalDiscount = Convert.ToDecimal(columns[7])
						};
						data.DiscountDetails.Add(dd);
						break;

					case FdmRecordTypes.DiscountFooter:

						data.DiscountTotalFooter = columns[1];
						break;

					// Invoice table titles; each following record 56 adds one invoice number and
					// amount.
					case FdmRecordTypes.Invoices:
						data.InvoiceTitle = columns[2];
						data.InvoiceCountTitle = columns[3];
						data.InvoiceAmountTitle = columns[4];
						break;
					case FdmRecordTypes.InvoiceLine:
						InvoiceDetail invoice = new InvoiceDetail
						{
							InvoiceNumber = columns[1],
							Amount = Convert.ToDecimal(columns[2])
						};
						data.InvoiceDetails.Add(invoice);
						break;
					case FdmRecordTypes.InvoiceFooter:
						data.InvoiceTotalFooter = columns[1];
						break;

					// The count in column 2 must be an integer; an empty column throws
					// FormatException.
					case FdmRecordTypes.ReportOfVatReceiptsCount:
						data.VatReceiptCountTitle = columns[1];
						data.VatReceiptCount = Convert.ToInt32(columns[2]);
						break;

					case FdmRecordTypes.ReportOfRefundCount:
						data.RefundCountTitle = columns[1];
						data.RefundCount = Convert.ToInt32(columns[2]);
						break;

					case FdmRecordTypes.ReportOfOpenDrawerCount:
						data.OpenDrawerCountTitle = columns[1];
						data.OpenDrawerCount = Convert.ToInt32(columns[2]);
						break;

					case FdmRecordTypes.ReportOfVoidCount:
						data.LineVoidCountTitle = columns[1];
						data.LineVoidCount = Convert.ToInt32(columns[2]);
						data.LineVoidTurnOver = Convert.ToDecimal(columns[3]);
						break;

					case FdmRecordTypes.ReportProFormaCount:
						data.ProformaCountTitle = columns[1];
						data.ProformaCount = Convert.ToInt32(columns[2]);
						data.ProFormaTurnOver = Convert.ToDecimal(columns[3]);
						break;
					case FdmRecordTypes.ReportTrainingCount:
						data.TrainingCountTitle = columns[1];
						data.TrainingCount = Convert.ToInt32(columns[2]);
						data.TrainingTurnOver = Convert.ToDecimal(columns[3]);
						break;
					case FdmRecordTypes.ReportSimplifiedVATReceiptCount:
						data.SimplifiedVatReceiptCountTitle = columns[1];
						data.SimplifiedVatReceiptCount = Convert.ToInt32(columns[2]);
						data.SimplifiedVatReceiptTurnOver = Convert.ToDecimal(columns[3]);
						break;
					// Starts an operator for the report and stores it in the static
					// operatorDetail, so records 110 to 131 that follow attach to it.
					case FdmRecordTypes.DetailedOperatorsReport:
						operatorDetail = new OperatorDetail
						{
							OperatorName = columns[1],
							SocialSecurityNumber = columns[2]
						};
						data.OperatorDetails.Add(operatorDetail);
						break;

					// Writes to whichever operator was last stored by record 100 or 202. Because
					// the field is static, this can be an operator left over from an earlier call;
					// if none was ever stored, it throws NullReferenceException.
					case FdmRecordTypes.ShiftReportTitle:
						operatorDetail.ShiftTitle = columns[2];
						operatorDetail.FirstVatReceiptTitle = columns[3];
						operatorDetail.LastVatReceiptTitle = columns[4];
						break;
					case FdmRecordTypes.ShiftReportList:
						// Shift start and end may be empty and stay null, but both sale dates are
						// required and throw through .Value when empty.
						operatorShift = new OperatorShift
						{
							ShiftStart = ConvertToDateTime(columns[1], columns[2]),
							ShiftEnd = ConvertToDateTime(columns[3], columns[4]),
							FirstSale = ConvertToDateTime(columns[5], columns[6]).Value,
							LastSale = ConvertToDateTime(columns[7], columns[8]).Value
						};
						operatorDetail.OperatorShifts.Add(operatorShift);
						break;

					case FdmRecordTypes.TurnOverTitle:
						operatorDetail.TurnoverTitle = columns[2];
						operatorDetail.SalesTurnOverTitle = columns[3];
						operatorDetail.RefundTurnOverTitle = columns[4];
						operatorDetail.TotalTurnOverTitle = columns[5];
						break;


					// Reuses pgd from the report-level case. Here the entry goes to the current
					// operator, not to the report.
					case FdmRecordTypes.TurnOverList:
						pgd = new ProductGroupDetail
						{
							ProductGroupID = columns[1],
							ProductGroupName = columns[2],
							SalesTurnOver = Convert.ToDecimal(columns[3]),
							RefundTurnOver = Convert.ToDecimal(columns[4])
						};
						operatorDetail.ProductGroupDetails.Add(pgd);
						break;

					case FdmRecordTypes.PaymentTitle:
						operatorDetail.PaymentNameTitle = columns[2];
						operatorDetail.PaymentAmountTitle = columns[3];
						break;
					// Adds to the current operator's payments; only ID, name and Amount are set.
					case FdmRecordTypes.PaymentList:
						pt = new PaymentDetail
						{
							PaymentID = columns[1],
							PaymentName = columns[2],
							Amount = Convert.ToDecimal(columns[3])
						};
						operatorDetail.PaymentDetails.Add(pt);
						break;

					// Column titles for the drawer section, read from columns 2 to 8.
					case FdmRecordTypes.ReportOfMoneyDrawerStart:
						data.DrawerTitle = columns[2];
						data.PaymentTitle = columns[3];
						data.DeclaredTitle = columns[4];
						data.TurnOverTitle = columns[5];
						data.TransferInOutTitle = columns[6];
						data.LastTransactionDateTitle = columns[7];
						data.TotalDrawerTitle = columns[8];
						break;

					// Drawer ID and name come from columns 3 and 4; columns 1 and 2 are not read.
					// The drawer is stored in the static drawerDetail for records 202 and 203.
					case FdmRecordTypes.MoneyDrawer:
						drawerDetail = new DrawerDetail
						{
							DrawerID = columns[3],
							DrawerName = columns[4]
						};
						data.DrawerDetails.Add(drawerDetail);
						break;
					// The new operator is added to the current drawer and also replaces the static
					// operatorDetail, so any later records 110 to 131 attach to this drawer
					// operator.
					case FdmRecordTypes.Operator:
						operatorDetail = new OperatorDetail
						{
							OperatorID = columns[1],
							OperatorName = columns[2]
						};
						drawerDetail.OperatorDetails.Add(operatorDetail);
						break;

					// Reads thirteen fields from columns 1 to 13, so a shorter record throws
					// IndexOutOfRangeException. The declaration date may be empty and then stays
					// null, while every amount column must hold a number.
					case FdmRecordTypes.PaymentList_Unformatted:
						pt = new PaymentDetail
						{
							PaymentID = columns[1],
							PaymentName = columns[2],
							DeclaredAmount = Convert.ToDecimal(columns[3]),
							DeclarationDate = ConvertToDateTime(columns[4], columns[5]),
							TurnOverBooked = Convert.ToDecimal(columns[6]),
							MoneyTransfer = Convert.ToDecimal(columns[7]),
							TotalAmount = Convert.ToDecimal(columns[8]),
							CurrencyCode = columns[9],
							DeclaredAmountForeignCurrency = Convert.ToDecimal(columns[10]),
							TurnOverBookedForeignCurrency = Convert.ToDecimal(columns[11]),
							MoneyTransferForeignCurrency = Convert.ToDecimal(columns[12]),
							TotalAmountForeignCurrency = Convert.ToDecimal(columns[13])
						};
						drawerDetail.PaymentDetails.Add(pt);
						break;
				}
			}

			// Reports appear in the order their type 1 records appear in the input; the list is
			// empty only if no such record was reached.
			return Result;
		}

		/// <summary>
		/// The "current" records that child records attach to. Being static, they are shared across
		/// all calls and threads and are not reset at the start of ParseCSVData.
		/// </summary>
		static TerminalDetail terminalDetail;
		static OperatorDetail operatorDetail;
		static OperatorShift operatorShift;
		static DrawerDetail drawerDetail;
	}

	/// <summary>
	/// Values of column 0 of each record. Single digits are report header records, 10 to 66 are
	/// report sections, 100 to 131 are operator records and 200 to 203 are drawer records. Within
	/// each section, the lowest code is the header, the next is a line and any third is the footer.
	/// </summary>
	enum FdmRecordTypes
	{
		FinancialReportStart = 1,
		CompanyName = 2,
		VATNumber = 3,
		SelectionCriteria = 10,
		TerminalId = 11,
		Turnover = 20,
		Turnover_Line = 21,
		Turnover_Line_Footer = 22,
		Payment = 30,
		PaymentLine = 31,
		PaymentFooter = 32,
		Vat = 40,
		VatLine = 41,
		VatFooter = 42,
		Discount = 50,
		DiscountLine = 51,
		DiscountFooter = 52,
		Invoices = 55,
		InvoiceLine = 56,
		InvoiceFooter = 57,
		ReportOfVatReceiptsCount = 60,
		ReportOfRefundCount = 61,
		ReportOfOpenDrawerCount = 62,
		ReportOfVoidCount = 63,
		ReportProFormaCount = 64,
		ReportTrainingCount = 65,
		ReportSimplifiedVATReceiptCount = 66,
		DetailedOperatorsReport = 100,
		ShiftReportTitle = 110,
		ShiftReportList = 111,
		TurnOverTitle = 120,
		TurnOverList = 121,
		PaymentTitle = 130,
		PaymentList = 131,
		ReportOfMoneyDrawerStart = 200,
		MoneyDrawer = 201,
		Operator = 202,
		PaymentList_Unformatted = 203
	}


	/// <summary>
	/// Used in two shapes: report and operator payment lines fill only ID, name and Amount, while
	/// drawer records (type 203) fill every field except Amount.
	/// </summary>
	public class PaymentDetail
	{
		public string PaymentID { get; set; }
		public string PaymentName { get; set; }
		public decimal Amount { get; set; }
		public decimal DeclaredAmount { get; set; }
		public DateTime? DeclarationDate { get; set; }
		public decimal TurnOverBooked { get; set; }
		public decimal MoneyTransfer { get; set; }
		public decimal TotalAmount { get; set; }
		public string CurrencyCode { get; set; }
		public decimal DeclaredAmountForeignCurrency { get; set; }
		public decimal TurnOverBookedForeignCurrency { get; set; }
		public decimal MoneyTransferForeignCurrency { get; set; }
		public decimal TotalAmountForeignCurrency { get; set; }
	}
	/// <summary>
	/// Filled from record 51; UsageCount and VoidCount are integers, the other amounts decimals.
	/// </summary>
	public class DiscountDetail
	{
		public string DiscountID { get; set; }
		public string DiscountName { get; set; }
		public int UsageCount { get; set; }
		public decimal Amount { get; set; }
		public int VoidCount { get; set; }
		public decimal AmountVoid { get; set; }
		public decimal TotalDiscount { get; set; }
	}
	/// <summary>
	/// Used both for report-level turnover (record 21) and for an operator's turnover (record 121).
	/// </summary>
	public class ProductGroupDetail
	{
		public string ProductGroupID { get; set; }
		public string ProductGroupName { get; set; }
		public decimal SalesTurnOver { get; set; }
		public decimal RefundTurnOver { get; set; }
	}
	/// <summary>
	/// Both period values are non-nullable; the parser requires both dates to be present.
	/// </summary>
	public class TerminalDetail
	{
		public string ProductionNumber { get; set; }
		public string TerminalID { get; set; }
		public string TerminalName { get; set; }
		public DateTime PeriodStart { get; set; }
		public DateTime PeriodEnd { get; set; }
	}
	/// <summary>
	/// Created by record 100 (name and SocialSecurityNumber, in the report's list) or by record 202
	/// (ID and name, in a drawer's list). Its constructor prepares the three child lists that the
	/// operator records add to.
	/// </summary>
	public class OperatorDetail
	{
		public OperatorDetail()
		{
			OperatorShifts = new List<OperatorShift>();
			ProductGroupDetails = new List<ProductGroupDetail>();
			PaymentDetails = new List<PaymentDetail>();
		}
		public string OperatorID { get; set; }
		public string OperatorName { get; set; }
		public string SocialSecurityNumber { get; set; }

		public string ShiftTitle { get; set; }

		public string FirstVatReceiptTitle { get; set; }
		public string LastVatReceiptTitle { get; set; }
		public List<OperatorShift> OperatorShifts { get; set; }
		public string TurnoverTitle { get; set; }
		public string SalesTurnOverTitle { get; set; }
		public string RefundTurnOverTitle { get; set; }
		public string TotalTurnOverTitle { get; set; }
		public List<ProductGroupDetail> ProductGroupDetails { get; set; }
		public string PaymentNameTitle { get; set; }
		public string PaymentAmountTitle { get; set; }
		public List<PaymentDetail> PaymentDetails { get; set; }
	}
	/// <summary>
	/// VatRate stays text; the four amounts are parsed from columns 2 to 5 of record 41.
	/// </summary>
	public class VatDetail
	{
		public string VatRate { get; set; }
		public decimal SalesBase { get; set; }
		public decimal RefundsBase { get; set; }
		public decimal VatAmount { get; set; }
		public decimal TotalAmount { get; set; }
	}
	/// <summary>
	/// One invoice per record 56: the number as text and its amount.
	/// </summary>
	public class InvoiceDetail
	{
		public string InvoiceNumber { get; set; }
		public decimal Amount { get; set; }
	}
	/// <summary>
	/// Its constructor creates both lists so records 202 and 203 can add to the current drawer
	/// directly.
	/// </summary>
	public class DrawerDetail
	{
		public DrawerDetail()
		{
			OperatorDetails = new List<OperatorDetail>();
			PaymentDetails = new List<PaymentDetail>();
		}
		public string DrawerID { get; set; }
		public string DrawerName { get; set; }
		public List<OperatorDetail> OperatorDetails { get; set; }
		public List<PaymentDetail> PaymentDetails { get; set; }
	}
	/// <summary>
	/// Start and end are nullable because the parser allows those dates to be empty; FirstSale and
	/// LastSale must always be present.
	/// </summary>
	public class OperatorShift
	{
		public DateTime? ShiftStart { get; set; }
		public DateTime? ShiftEnd { get; set; }
		public DateTime FirstSale { get; set; }
		public DateTime LastSale { get; set; }
	}
}
