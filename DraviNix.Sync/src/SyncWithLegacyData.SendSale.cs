/*
 * Writes one local sale into the external legacy database inside a single database transaction,
 * and builds the SELECT text used to read reference data back from that database. SendSale
 * reserves new numbers by taking each numbering column's maximum plus one and looks up the Euro
 * currency. It then inserts a header and walks the sale's lines, adding a detail row for each
 * product and a payment row for each payment. Most of these writes are also queued as text in
 * tm_commands between #BEGIN# and #END# markers. Every read and write goes through the helpers
 * below on the shared connectionExternal and the same transaction, so any exception inside the try
 * rolls back the whole sale. The get...Query methods only return SQL; most of their ids pack a
 * number, ColRoot and WsRoot into one integer.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using log4net;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Sync
{
    public partial class SyncWithLegacyData
    {
        /// <summary>
        /// Returns true only once the commit has gone through. On any exception inside the try it
        /// rolls everything back, logs the sale id and returns false, so a failed sale leaves none
        /// of its rows in the external database. HeaderSession is written unchanged into the
        /// header's HeaderSession column.
        /// </summary>
        private bool SendSale(Data.SalesTransaction SalesTransactionToSend,
            double HeaderSession)
        {
            bool ret = false;
            DbTransaction transaction = null;

            
            // BeginTransaction sits outside the try, so a failure to open the transaction reaches
            // the caller as an exception instead of a false result. Every command below is bound
            // to this transaction.
            transaction = connectionExternal.BeginTransaction();
            try
            {

            // Each new number is the column's current maximum plus one. On an empty table max
            // returns NULL, GetScalarOnV6 turns that into 0, and the first number becomes 1. With
            // a maximum of 250 the header gets 251.
            int headerNumber = GetScalarOnV6<int>(
                $"select max(HeaderNumber) from TransactionHeaders", transaction) + 1;

            // This is only a starting value: it advances once per product line, so with a maximum
            // of 100 two product lines get 101 and 102.
            int documentNumber = GetScalarOnV6<int>(
                $"select max(DetailNumber) from TransactionDetails", transaction) + 1;

            // Advances once per payment line in the same way; other line types do not use it.
            int payNumber = GetScalarOnV6<int>(
                $"select max(payNumber) from TransactionPayments",
                transaction) + 1;

            // Only headers with HeaderType 1 are counted, and the new header is inserted with
            // HeaderType 1, so only headers of that type share this numbering. The value goes into
            // HeaderAutoNumber and, quoted, into HeaderDocument; a maximum of 41 gives 42 and
            // '42'.
            double headerAutonumber = GetScalarOnV6<double>(
                $"select max(HeaderAutoNumber) from TransactionHeaders where HeaderType=1", transaction) + 1;

            // These four numbering queries run inside the try block, so if one of them throws, the
            // catch rolls back the transaction opened above.
                // The header needs the Euro currency number. Without that row the whole sale fails
                // and rolls back.
                DataRow drEuroCurrency = GetRowOnV6(
				    $"select * from Currencies where CurrencyCode='EUR'", transaction);
                if (drEuroCurrency == null)
                    throw (new Exception("No row in Currency found for Euro"));

                // Written into HeaderCurrency, with HeaderCurrencyCol and HeaderCurrencyWs set to
                // 0.
                int euroCurrencyNumber = getValue<int>(drEuroCurrency, "CurrencyNumber");

                // #BEGIN#
                ExecuteCommandOnV6($"Insert into tm_commands (Tm_Command, TM_ProcessedState,TM_SHOPMASK, TM_SERVERMASK ) VALUES ('#BEGIN#',0, '{tm_ShopMask}','{tm_ServerMask}')", transaction);

                // flag tm_commands dirty
                ExecuteCommandOnV6(
                    $"Insert into tm_commands (Tm_Command, TM_ProcessedState,TM_SHOPMASK, TM_SERVERMASK ) VALUES ('UPDATE ObjectList SET ObjectColTop=0 WHERE 1=0',0, '{tm_ShopMask}','{tm_ServerMask}')"
                    , transaction);


                // Values are matched to the column list by position only, so adding or moving a
                // column means editing both lists in step. The header starts with HeaderState 1
                // and -1 in the linked-record columns such as invoice, delivery, customer/supplier
                // and stock. The full transaction time fills the creation and loyalty dates, and
                // the date part alone fills the invoice and due dates. Passing true also queues
                // the statement in tm_commands after the #BEGIN# marker.
                ExecuteCommandOnV6(
                    $"insert into TransactionHeaders " +
                    $"( HeaderNumber,     ColRoot,     WsRoot, HeaderAutoNumber,  HeaderDocument, HeaderLearning, HeaderState,  HeaderType, HeaderInv, HeaderInvCol, HeaderInvWs,  HeaderDeli, HeaderDeliCol, HeaderDeliWs, HeaderRecInv, HeaderDebt, " +
                                       $"  HeaderCustSuppl, HeaderCustSupplCol, HeaderCustSupplWs,  HeaderReference, HeaderDateCreate, HeaderDateInvoice, HeaderDateDue, HeaderUser, HeaderUserCol, HeaderUserWs, HeaderCashier, HeaderCashierCol, HeaderCashierWs, HeaderSeller, HeaderSellerCol, " +
                                       $"  HeaderSellerWs,     HeaderSession,      HeaderVat,     HeaderLoyActivity,   HeaderLoyCount, HeaderLoyState,  HeaderLoyDate,  HeaderLoyType, HeaderLoyPerc, HeaderLoyPay,   HeaderDeliCust, HeaderDeliCustCol, HeaderDeliCustWs," +
                                       $"  HeaderStock,       HeaderStockCol,       HeaderStockWs,  HeaderDiscSale,  HeaderCurrency, HeaderCurrencyCol,HeaderCurrencyWs,  HeaderHeader, HeaderHeaderCol, HeaderHeaderWs, HeaderFlags, HeaderTariffId, HeaderTariffCol, HeaderTariffWs," +
                                       $"  HeaderVatId,       HeaderVatCol, HeaderVatWs,  HeaderSignal, Collect, ColDelete, ColConfirm )" +
                    $"  values ( " +
                    $"{headerNumber}, {colRoot}, {wsRoot} , {headerAutonumber} , '{headerAutonumber}' , 0 , 1 , 1 , -1 , -1 , -1 , -1 , -1 , -1 , 0 , 0 , -1 , -1 , -1 , '' , " +
                    $"'{SalesTransactionToSend.TransactionDateTime:yyyy-MM-ddTHH:mm:ss}' , '{SalesTransactionToSend.TransactionDateTime:yyyy-MM-dd}' , '{SalesTransactionToSend.TransactionDateTime:yyyy-MM-dd}' , 1 , 0 , 0 , 1 , 0 , 0 , 1 , 0 , 0 , " +
                    $"{HeaderSession} , 1 , 0 , 0.00 , 0.00 , '{SalesTransactionToSend.TransactionDateTime:yyyy-MM-ddTHH:mm:ss}' , -1 , 0 , 0 , -1 , -1 , -1 , -1 ," +
                    $" -1 , -1 , 0 , {euroCurrencyNumber} , 0 , 0 , -1 , -1 , -1 , 0 , -1 , -1 , -1 , -1 , -1 , -1 , '' , 1 , 0 , 0 )",
                    transaction, true
                );

                // Moves the new header from state 1 to state 0 before any line is written,
                // matching on the full number, ColRoot and WsRoot key. Because this update is
                // mirrored too, tm_commands receives the insert and the state change in the order
                // they ran here.
                ExecuteCommandOnV6(
                    $"update transactionheaders set  HeaderState = 0  where headernumber = {headerNumber} and ColRoot = {colRoot} and WsRoot = {wsRoot}", transaction, true);
                // The lines are materialized into a list first, so the lookups against
                // contextLocal inside the loop do not run while the collection is still being
                // enumerated.
                foreach (Data.SalesTransactionDetail sLine in SalesTransactionToSend.SalesTransactionDetails.ToList())
                {

                    // Only product and payment lines write rows. Loyalty, correction and any other
                    // type write nothing and advance neither counter.
                    switch (sLine.SalesTransactionDetailType)
                    {

                        case SalesTransactionDetailTypes.Product:

                            // First throws when the product is missing from the local data; the
                            // catch then rolls back the whole sale.
                            Data.Product item = contextLocal.Products.First(i => i.ProductId == sLine.ProductId);
                            string itemCode = item.ProductCode;

                            // The legacy item is found by product code, with single quotes doubled
                            // so the code fits in the SQL literal (O'K becomes O''K). The item's
                            // number, ColRoot and WsRoot form the key used by the lookups of
                            // books, stock, lot and supplier rows that follow. GetRowOnV6 keeps
                            // only the first matching row.
                            DataRow rIdItemMains = GetRowOnV6(
                                $"select * from ItemMains where ItemMainCode='{itemCode?.Replace("'", "''")}'", transaction);
                            int itemMainNumber = getValue<int>(rIdItemMains, "ItemMainNumber");
                            int itemMainCol = getValue<int>(rIdItemMains, "ColRoot");
                            int itemMainWs = getValue<int>(rIdItemMains, "WsRoot");

                            DataRow rIdItemBooks = GetRowOnV6(
                                $"select * from ItemBooks where ItemBookItemMain={itemMainNumber} and ItemBookItemMainCol={itemMainCol} and ItemBookItemMainWs={itemMainWs}",
                                transaction);
                            // ItemBooks supplies the sales bookkeeping text written to
                            // DetailBookkeeping and the VAT number written to DetailVat; the
                            // VatCodes row adds the matching Col and Ws parts.
                            string detailBookkeeping = getValue<String>(rIdItemBooks, "ItemBookSale");
                            int itemVat = getValue<int>(rIdItemBooks, "ItemBookVat");

                            DataRow rIdVat =
                                GetRowOnV6($"select * from VatCodes where VatNumber={itemVat}", transaction);
                            int detailVatCol = getValue<int>(rIdVat, "ColRoot");
                            int detailVatWs = getValue<int>(rIdVat, "WsRoot");

                            decimal vatPercentage = Convert.ToDecimal(getValue<double>(rIdVat, "VatPercent"));
                            decimal grossAmount = Math.Round((sLine.LineTotalNet / (1 + (vatPercentage / 100))),
                                2, MidpointRounding.AwayFromZero);

                            // The stock row's number is used only by the ItemStockDateLast update
                            // after the detail insert.
                            DataRow rIdItemStock = GetRowOnV6(
                                $"select * from itemStocks where ItemStockItemQty={itemMainNumber} and ItemStockItemQtyCol={itemMainCol} and ItemStockItemQtyWs={itemMainWs}",
                                transaction);
                            int detailItemReference = getValue<int>(rIdItemStock, "ItemStockNumber");

                            // The family key comes from the ItemMains row already loaded, so no
                            // extra query is needed.
                            int detailFamily = getValue<int>(rIdItemMains, "itemMainFamily");
                            int detailFamilyCol = getValue<int>(rIdItemMains, "itemMainFamilyCol");
                            int detailFamilyWs = getValue<int>(rIdItemMains, "itemMainFamilyWs");

                            // The itemQties row found through the item key provides the three
                            // values written to DetailLot, DetailLotCol and DetailLotWs.
                            DataRow rIdItemQty = GetRowOnV6(
                                $"select * from itemQties where ItemQtyItemExt={itemMainNumber} and ItemQtyItemExtCol={itemMainCol} and ItemQtyItemExtWs={itemMainWs}",
                                transaction);
                            int detailLotNumber = getValue<int>(rIdItemQty, "ItemQtyNumber");
                            int detailLotCol = getValue<int>(rIdItemQty, "ColRoot");
                            int detailLotWs = getValue<int>(rIdItemQty, "WsRoot");

                            DataRow rIdItemSupplier = GetRowOnV6(
                                $"select * from itemSuppliers where ItemSupplItemExt={itemMainNumber} and ItemSupplItemExtCol={itemMainCol} and ItemSupplItemExtWs={itemMainWs}"
                                , transaction);
                            int detailLotSupplierNumber = getValue<int>(rIdItemSupplier, "ItemSupplNumber");
                            int detailLotSupplierCol = getValue<int>(rIdItemSupplier, "ColRoot");
                            int detailLotSupplierWs = getValue<int>(rIdItemSupplier, "WsRoot");

                            // Like the header, this insert pairs columns and values by position
                            // only. DetailHeader and its Col and Ws parts point at the header
                            // inserted above. Quotes in the description are doubled, and gross,
                            // net, discount and quantity pass through FormatAmount, so they always
                            // carry two decimals with a dot. The statement is mirrored into
                            // tm_commands.
                            ExecuteCommandOnV6($"insert into Transactiondetails (" +
                                               $" DetailNumber" +
                                               $",    ColRoot" +
                                               $",    WsRoot" +
                                               $",     DetailHeader" +
                                               $",   DetailHeaderCol" +
                                               $", DetailHeaderWs, DetailType, DetailDetail, DetailDetailCol, DetailDetailWs, DetailReturn" +
                                               $", DetailMultiVat, DetailItem" +
                                               $",         DetailItemCol, DetailItemWs, DetailLot" +
                                               $",    DetailLotCol,  DetailLotWs, DetailFinType, DetailFamily" +
                                               $",     DetailFamilyCol,      DetailFamilyWs,      DetailDesc" +
                                               $",                              DetailAmountBrut" +
                                               $",                                  DetailAmountNet" +
                                               $",                                      DetailBenifit" +
                                               $",                   DetailDiscItem" +
                                               $",                                       DetailCostItem, DetailDiscTot" +
                                               $",                                        DetailGlobDiscount, DetailQuantity" +
                                               $",                                   DetailQuantityDelivery" +
                                               $",               DetailBookkeeping" +
                                               $",      DetailVat,   DetailVatCol,   DetailVatWs,   DetailItemReference" +
                                               $",   DetailItemReferenceCol,   DetailItemReferenceWs, DetailItemSignal, DetailTariff" +
                                               $", DetailTariffCol, DetailTariffWs, DetailLotDest, DetailLotDestCol, DetailLotDestWs" +
                                               $", DetailActionDetail, DetailActionDetailCol, DetailActionDetailWs, Collect, ColDelete, ColConfirm, DetailFlags, DetailOrder, DetailLotSuppl" +
                                               $", DetailLotSupplCol, DetailLotSupplWs" +
                                               $" ) " +

                                               $"values ( " +
                                               $"{documentNumber} , {colRoot} , {wsRoot} , {headerNumber} , {colRoot} , " +
                                               $"{wsRoot} , 0 , -1 , -1 , -1 , '{SalesTransactionToSend.TransactionDateTime:yyyy-MM-dd}' , 0 , " +
                                               $"{itemMainNumber} , {itemMainCol} , {itemMainWs} , {detailLotNumber}, {detailLotCol}, {detailLotWs}, " +
                                               $"0 , {detailFamily}, {detailFamilyCol} , {detailFamilyWs} , '{sLine.Description?.Replace("'", "''")}' , " +
                                               $"{FormatAmount(sLine.LineTotalGross)} , {FormatAmount(sLine.LineTotalNet)} , 0 , " +
                                               $"{FormatAmount(sLine.DiscountRate)} , 0 , {FormatAmount(sLine.DiscountRate)} , 1 ," +
                                               $" {FormatAmount(sLine.Quantity)} , 0 , " +
                                               $"'{detailBookkeeping?.Replace("'", "''")}' , {itemVat} , {detailVatCol} , {detailVatWs} , {detailLotSupplierNumber} , " +
                                               $"{detailLotSupplierCol} , {detailLotSupplierWs} , '' , 1 , " +
                                               $"0 , 0 , -1 , " +
                                               $"-1 , -1 , -1 , -1 , -1 , 1, 0, 0, 0, 0, -1, -1, -1)",
                                transaction, true);

                            // Stamps the transaction date as ItemStockDateLast. The match uses the
                            // stock number found above together with this object's colRoot and
                            // wsRoot fields.
                            ExecuteCommandOnV6($"Update Itemstocks set  ItemStockDateLast = '{SalesTransactionToSend.TransactionDateTime:yyyy-MM-dd}' where ItemStockNumber = {detailItemReference} and ColRoot = {colRoot} and WsRoot = {wsRoot}", transaction, true);
                            // Incremented only after a successful insert, so the next product line
                            // gets the next free detail number.
                            documentNumber++;
                            break;

                        case SalesTransactionDetailTypes.Payment:
                            // The local payment method is read only for PaymentMethodIdExternal,
                            // which goes into PayPayment. A missing method makes First throw and
                            // the sale roll back.
                            Data.PaymentMethod pm = contextLocal.PaymentMethods.First(m => m.PaymentMethodId == sLine.PaymentMethodId);


                            // AmountPayed is written to both PayAmount and PayAmountCurr; a null
                            // amount becomes 0.00 through FormatAmount. PayPaymentCol and
                            // PayPaymentWs are 0, and PayHeader with its Col and Ws parts links
                            // the payment to the new header.
                            ExecuteCommandOnV6(
                                $"insert into Transactionpayments " +
                                $"( PayNumber,   ColRoot,   WsRoot, " +
                                $"  PayHeader, " +
                                $"      PayHeaderCol, PayHeaderWs, PayPayment, " +
                                $"                                       PayPaymentCol, PayPaymentWs,  PayAmount, " +
                                $"                                          PayAmountCurr, " +
                                $"                                      PayCheckNb, PayBank, PayPoint," +
                                $"  PayIOCash, PayIOCashCol, PayIOCashWs, " +
                                $" Collect, ColDelete, ColConfirm ) " +
                                $"values " +
                                $"( {payNumber}, {colRoot}, {wsRoot}, {headerNumber}, {colRoot}, {wsRoot}, {pm.PaymentMethodIdExternal}, " +
                                $"          0,             0,             {FormatAmount(sLine.AmountPayed)}, {FormatAmount(sLine.AmountPayed)}, " +
                                $"         '',         '',      0, " +
                                $"        -1,        -1,           -1," +
                                $"           1,       0,         0 )",
                                transaction, true);

                            // Each payment line consumes one number, so with a maximum of 7 two
                            // payments get 8 and 9.
                            payNumber++;
                            break;
                        case SalesTransactionDetailTypes.LoyaltyPointsCollected:
                            // no need to send this information to BackOffice
                            break;
                        case SalesTransactionDetailTypes.LoyaltyPointsUsed:
                            // no need to send this information to BackOffice
                            break;
                        case SalesTransactionDetailTypes.CorrectionLine:
                            // no need to send this information to BackOffice
                            break;


                        default:
                            break;
                    }
                }

                // Resets HeaderDeli and its Col and Ws parts to -1 on every header whose delivery
                // link points at the new header's key. The new header was inserted with -1 there,
                // so only other headers can match. The update is mirrored like the other writes.
                ExecuteCommandOnV6($"UPDATE TransactionHeaders SET  TransactionHeaders.HeaderDeli = -1,  TransactionHeaders.HeaderDeliCol = -1,   TransactionHeaders.HeaderDeliWs = -1  WHERE (((TransactionHeaders.HeaderDeli)= {headerNumber} )   AND ((TransactionHeaders.HeaderDeliCol )= {colRoot} )  AND ((TransactionHeaders.HeaderDeliWs )= {wsRoot} ))", transaction, true);
             
                // #END#
                ExecuteCommandOnV6($"Insert into tm_commands (Tm_Command, TM_ProcessedState,TM_SHOPMASK, TM_SERVERMASK ) VALUES ('#END#',0, '{tm_ShopMask}','{tm_ServerMask}')", transaction);
                
                // The commit comes after the #END# marker, so the legacy rows and all queued
                // tm_commands rows, markers included, become visible together.
                transaction.Commit();

                // Set only after Commit returns; an exception thrown by Commit itself still goes
                // to the catch.
                ret = true;
            }
            catch (Exception ex)
            {
                // Rollback discards the header, details, payments and every tm_commands row
                // written for this sale.
                transaction.Rollback();
                // Debug.WriteLine is compiled only into builds that define DEBUG; the logger call
                // records the sale id and the exception in every build.
                Debug.WriteLine(ex.Message);
                logger.Error($"Error transfer sales transaction #{SalesTransactionToSend.SalesTransactionId}", ex);
            }

            return (ret);
        }

        /// <summary>
        /// A null amount becomes 0, so the result is "0.00". The "0.00" pattern rounds to two
        /// decimals, so 12.345 gives "12.35" and -3.5 gives "-3.50". The invariant culture keeps a
        /// dot separator even where the machine's culture uses a comma.
        /// </summary>
        private string FormatAmount(decimal? amount)
        {
            return ((amount != null) ? amount.Value : 0).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A database NULL, as max returns on an empty table, becomes default(T), which is 0 for
        /// int and double. Any other value is unboxed directly, so the column's type must match T
        /// exactly; an int column read as double would throw InvalidCastException.
        /// </summary>
        private T GetScalarOnV6<T>(string commandText,
            DbTransaction transaction)
        {
            DbCommand command = connectionExternal.CreateCommand();
            command.CommandText = commandText;
            command.Transaction = transaction;
            var result = command.ExecuteScalar();
            if (result == DBNull.Value)
                return default(T);

            return (T)result;
        }

        /// <summary>
        /// Runs the statement first and queues its copy only afterwards, so a statement that throws
        /// never reaches tm_commands. Callers pass false for the #BEGIN#, #END# and flag rows,
        /// since those are already tm_commands inserts.
        /// </summary>
        private void ExecuteCommandOnV6(string commandText,
            DbTransaction transaction, bool InsertCopyInTmCommands = false)
        {
            DbCommand command = connectionExternal.CreateCommand();
            command.CommandText = commandText;
            command.Transaction = transaction;
            command.ExecuteNonQuery();

            if (InsertCopyInTmCommands)
            {
                // Single quotes in the copy are swapped for '|' so the text fits inside a quoted
                // literal. Here the shop and server masks are the same tm_ fields used for the
                // BEGIN/END markers.
                string commandText2 =
                    $"Insert into tm_commands (Tm_Command, TM_ProcessedState,TM_SHOPMASK, TM_SERVERMASK ) VALUES ('{commandText.Replace("'", "|")}',0, '{tm_ShopMask}','{tm_ServerMask}')";

                // The copy uses its own command on the same connection and transaction, so it
                // commits or rolls back together with the statement it records. For example,
                // ItemMainCode='A1' is stored as ItemMainCode=|A1|.
                DbCommand command2 = connectionExternal.CreateCommand();
                command2.CommandText = commandText2;
                command2.Transaction = transaction;
                command2.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Loads the whole result set into a new DataTable inside the given transaction, so reads
        /// see rows this sale has already written but not yet committed.
        /// </summary>
        private DataTable GetTableOnV6(string commandText,
            DbTransaction transaction)
        {
            DbCommand command = connectionExternal.CreateCommand();
            command.CommandText = commandText;
            command.Transaction = transaction;
            DataTable dt = new DataTable();
            dt.Load(command.ExecuteReader());

            return (dt);
        }

        /// <summary>
        /// Returns null when the query matches no rows. When several rows match, only the first one
        /// the database returns is used and the rest are ignored.
        /// </summary>
        private DataRow GetRowOnV6(string commandText, DbTransaction transaction)
        {
            DataTable dt = GetTableOnV6(commandText, transaction);
            return ((dt.Rows.Count > 0) ? dt.Rows[0] : null);
        }

        /// <summary>
        /// VatId packs the key into one integer: VatNumber 3, ColRoot 1 and WsRoot 2 give 30000 +
        /// 100 + 2 = 30102. Rows with a NULL VatCode are left out.
        /// </summary>
        private string getVatQuery()
        {
            return @"
SELECT        VatNumber * 10000 + ColRoot * 100 + WsRoot AS VatId, VatCode, VatPercent
FROM            dbo.Vatcodes
WHERE        (VatCode IS NOT NULL)";
        }

        /// <summary>
        /// Only ObjectList rows with ObjectType 2 are returned. The left join keeps rows whose city
        /// has no match, and for those City is NULL.
        /// </summary>
        private string getShopQuery()
        {
            return @"
SELECT        dbo.ObjectList.ObjectColNumber AS ShopId, dbo.ObjectList.ObjectColName1 AS Name, dbo.Cities.CityDesc AS City
FROM            dbo.ObjectList LEFT OUTER JOIN
                         dbo.Cities ON dbo.ObjectList.ObjectColCity = dbo.Cities.CityNumber
WHERE        (dbo.ObjectList.ObjectType = 2)";
        }

        /// <summary>
        /// Only payments numbered above zero are listed. The description join is limited to
        /// MultiLang 1, MultiTable 20 and ColRoot and WsRoot 0; a payment without such a row still
        /// appears, with a NULL Description.
        /// </summary>
        private string getPaymentQuery()
        {
            return @"
SELECT        dbo.Payments.PaymentNumber, dbo.Descriptions.MultiDescription AS Description
FROM            dbo.Payments LEFT OUTER JOIN
                         dbo.Descriptions ON dbo.Payments.PaymentNumber = dbo.Descriptions.MultiCode AND dbo.Descriptions.MultiLang = 1 AND dbo.Descriptions.MultiTable = 20 AND dbo.Descriptions.ColRoot = 0 AND 
                         dbo.Descriptions.WsRoot = 0
WHERE        (dbo.Payments.PaymentNumber > 0)";
        }

        /// <summary>
        /// Brand, sub-group, group, department and season ids are NULL when the reference holds -1;
        /// otherwise they are packed as number*10000 + Col*100 + Ws. CategoryId is familyCode as
        /// stored, not a packed id. Left joins keep items without family, books or season, and in
        /// that case VatId is NULL. Items with an empty or NULL code are skipped, and the internet
        /// filter is appended to the existing WHERE with "and".
        /// </summary>
        private string getItemQuery(bool InternetItemsOnly = false)
        {
            return $@"
SELECT        dbo.ItemMains.ItemMainNumber * 10000 + dbo.ItemMains.ColRoot * 100 + dbo.ItemMains.WsRoot AS ItemId, dbo.ItemMains.ItemMainCode, 
                         CASE WHEN ItemMains.ItemMainBrand <> - 1 THEN ItemMains.ItemMainBrand * 10000 + ItemMains.ItemMainBrandCol * 100 + ItemMains.ItemMainBrandWs ELSE NULL END AS BrandId, 
						 familyCode as CategoryId,
						 CASE WHEN Families.FamilySgroup <> - 1 THEN Families.FamilySgroup * 10000 + Families.FamilySgroupCol * 100 + Families.FamilySgroupWs ELSE NULL END AS CategoryId2, 
                         CASE WHEN Families.FamilyGroup <> - 1 THEN Families.FamilyGroup * 10000 + Families.FamilyGroupCol * 100 + Families.FamilyGroupWs ELSE NULL END AS FamilyId, 
                         CASE WHEN Families.FamilyDepart <> - 1 THEN Families.FamilyDepart * 10000 + Families.FamilyDepartCol * 100 + Families.FamilyDepartWs ELSE NULL END AS DepartmentId, 
                         dbo.ItemBooks.ItemBookVat * 10000 + dbo.ItemBooks.ItemBookVatCol * 100 + dbo.ItemBooks.ItemBookVatWs AS VatId, dbo.ItemMains.ColDelete AS IsDeleted, dbo.ItemMains.ItemMainLock AS IsLocked
                         , ItemMainPicture, ItemMainInternet,
						 case when ItemMainSeason<>-1 then ItemMainSeason*10000+ItemMainSeasonCol*100+ItemMainSeasonWs else null end as SeasonId, seasons.SeasonCode, ItemMainDesc2, ItemMainDesc3
FROM            dbo.ItemMains  LEFT OUTER JOIN
                         dbo.Families ON dbo.ItemMains.ItemMainFamily = dbo.Families.FamilyNumber AND dbo.ItemMains.ItemMainFamilyCol = dbo.Families.ColRoot AND dbo.ItemMains.ItemMainFamilyWs = dbo.Families.WsRoot LEFT OUTER JOIN
                         dbo.ItemBooks ON dbo.ItemMains.ItemMainNumber = dbo.ItemBooks.ItemBookItemMain AND dbo.ItemMains.ColRoot = dbo.ItemBooks.ItemBookItemMainCol AND 
                         dbo.ItemMains.WsRoot = dbo.ItemBooks.ItemBookItemMainWs
						 left outer join Seasons on ItemMains.ItemMainSeason=Seasons.SeasonNumber and ItemMains.ItemMainSeasonCol=seasons.ColRoot and ItemMains.ItemMainSeasonWs=seasons.WsRoot
WHERE        (dbo.ItemMains.ItemMainCode IS NOT NULL) AND (dbo.ItemMains.ItemMainCode <> '')" +
                   ((InternetItemsOnly) ? " and ItemMainInternet=1" : "");
        }

        /// <summary>
        /// For each main item, only the ItemExt with the largest packed key is priced: ext 12, Col
        /// 0, Ws 1 gives 120001 and wins over ext 11, Col 5, Ws 5, which gives 110505. Inner joins
        /// drop items without an ext or a price row, and only prices above zero are returned.
        /// </summary>
        private string getItemPriceQuery(bool InternetItemsOnly = false)
        {
            return $@"
SELECT        dbo.ItemExts.ItemExtMain * 10000 + dbo.ItemExts.ItemExtMainCol * 100 + dbo.ItemExts.ItemExtMainWs AS ItemId, dbo.ItemMains.ItemMainCode, 
                         dbo.ItemPrices.ItemPriceTariff * 10000 + dbo.ItemPrices.ItemPriceTariffCol * 100 + dbo.ItemPrices.ItemPriceTariffWs AS TarifId, dbo.ItemPrices.ItemPricePrice AS Price
FROM            dbo.ItemExts INNER JOIN
                         dbo.ItemMains ON dbo.ItemExts.ItemExtMain = dbo.ItemMains.ItemMainNumber AND dbo.ItemExts.ItemExtMainCol = dbo.ItemMains.ColRoot AND dbo.ItemExts.ItemExtMainWs = dbo.ItemMains.WsRoot INNER JOIN
                         dbo.ItemPrices ON dbo.ItemExts.ItemExtNumber = dbo.ItemPrices.ItemPriceItemExt AND dbo.ItemExts.ColRoot = dbo.ItemPrices.ItemPriceItemExtCol AND dbo.ItemExts.WsRoot = dbo.ItemPrices.ItemPriceItemExtWs
WHERE        ((dbo.ItemExts.ItemExtNumber * 10000 + dbo.ItemExts.ColRoot * 100 + dbo.ItemExts.WsRoot) IN
                             (SELECT        MAX(ItemExtNumber * 10000 + ColRoot * 100 + WsRoot) AS Expr1
                               FROM            dbo.ItemExts
                               GROUP BY ItemExtMain, ItemExtMainCol, ItemExtMainWs)) and dbo.ItemPrices.ItemPricePrice>0 " +
                   ((InternetItemsOnly) ? " and ItemMainInternet=1" : "");
        }

        /// <summary>
        /// This query has no WHERE of its own, so the internet flag adds a full WHERE clause
        /// instead of an "and". Barcodes marked deleted are still returned, with their ColDelete
        /// value as IsDeleted.
        /// </summary>
        private string getItemBarcodeQuery(bool InternetItemsOnly = false)
        {
            return $@"
SELECT        dbo.ItemMains.ItemMainCode, dbo.ItemBarcs.ItemBarcBarcode AS Barcode, dbo.ItemBarcs.ColDelete AS IsDeleted
FROM            dbo.ItemBarcs INNER JOIN
                         dbo.ItemMains ON dbo.ItemBarcs.ItemBarcItemMain = dbo.ItemMains.ItemMainNumber AND dbo.ItemBarcs.ItemBarcItemMainCol = dbo.ItemMains.ColRoot AND dbo.ItemBarcs.ItemBarcItemMainWs = dbo.ItemMains.WsRoot 
"+((InternetItemsOnly) ? " WHERE ItemMainInternet=1":""); 
}

/// <summary>
/// The inner packed key uses *100 and *10 rather than *10000 and *100: MultiNumber 42, ColRoot 1
/// and WsRoot 3 give 4213. For each item key and language, the row with the highest such value
/// among those with MultiTable 5 and a non-empty description is kept. The internet filter is
/// appended to the outer WHERE with "and".
/// </summary>
private string getItemDescriptionQuery(bool InternetItemsOnly = false)
        {
            return $@"
SELECT        dbo.ItemMains.ItemMainNumber * 10000 + dbo.ItemMains.ColRoot * 100 + dbo.ItemMains.WsRoot AS ItemId, descriptions.MultiLang AS LanguageId, descriptions.MultiDescription AS Description
FROM            (SELECT        MultiNumber, ColRoot, WsRoot, MultiCode, MultiCodeCol, MultiCodeWs, MultiTable, MultiLang, MultiLangCol, MultiLangWs, MultiDescription, MultiExt, Collect, ColConfirm, ColDelete
                          FROM            dbo.Descriptions
                          WHERE        ((MultiNumber * 100 + ColRoot * 10 + WsRoot) IN
                                                        (SELECT        MAX(MultiNumber * 100 + ColRoot * 10 + WsRoot) AS Expr1
                                                          FROM            dbo.Descriptions
                                                          WHERE        (MultiTable = 5) AND (MultiDescription <> '')
                                                          GROUP BY MultiCode, MultiCodeCol, MultiCodeWs, MultiLang))) AS descriptions INNER JOIN
                         dbo.ItemMains ON descriptions.MultiCode = dbo.ItemMains.ItemMainNumber AND descriptions.MultiCodeCol = dbo.ItemMains.ColRoot AND descriptions.MultiCodeWs = dbo.ItemMains.WsRoot
WHERE        (descriptions.MultiTable = 5) "+ ((InternetItemsOnly) ? "and ItemMainInternet=1" : "");
        }

        /// <summary>
        /// Only FamilyDefs of level 2 are returned, ordered by familycode. Because the join to
        /// Families is an inner join, a definition used by several families appears once for each
        /// of them. The description comes from MultiLang 1, MultiTable 90 and rows not marked
        /// deleted, and it is NULL when no such row exists.
        /// </summary>
        private string getItemCategoryQuery()
        {
            return $@"
SELECT        familycode as ItemCategoryId, dbo.FamilyDefs.FamilyDefNumber * 10000 + dbo.FamilyDefs.ColRoot * 100 + dbo.FamilyDefs.WsRoot AS ItemCategoryId2, dbo.Descriptions.MultiDescription AS Description, 
                         dbo.Families.FamilyGroup * 10000 + dbo.Families.FamilyGroupCol * 100 + dbo.Families.FamilyGroupWs AS ItemFamilyId
FROM            dbo.FamilyDefs INNER JOIN
                         dbo.Families ON dbo.FamilyDefs.FamilyDefNumber = dbo.Families.FamilySgroup AND dbo.FamilyDefs.ColRoot = dbo.Families.FamilySgroupCol AND dbo.FamilyDefs.WsRoot = dbo.Families.FamilySgroupWs LEFT OUTER JOIN
                         dbo.Descriptions ON dbo.FamilyDefs.FamilyDefNumber = dbo.Descriptions.MultiCode AND dbo.FamilyDefs.ColRoot = dbo.Descriptions.MultiCodeCol AND dbo.FamilyDefs.WsRoot = dbo.Descriptions.MultiCodeWs AND 
                         dbo.Descriptions.MultiLang = 1 AND dbo.Descriptions.MultiLangCol = 0 AND dbo.Descriptions.MultiLangWs = 0 AND dbo.Descriptions.MultiTable = 90 AND dbo.Descriptions.ColDelete = 0
WHERE        (dbo.FamilyDefs.FamilyDefLevel = 2)   order by familycode        
";
        }

        /// <summary>
        /// CompanyId, CountryId and LanguageId are packed as number*10000 + Col*100 + Ws, and every
        /// row carries CompanyTypeCode 'C'. Only customers numbered above zero are returned; left
        /// joins keep customers without a matching city or country.
        /// </summary>
        private string getCustomerQuery()
        {
            return $@"
SELECT        dbo.Customers.CustNumber * 10000 + dbo.Customers.ColRoot * 100 + dbo.Customers.WsRoot AS CompanyId, dbo.Customers.CustCode AS CustomerCode, dbo.Customers.CustName1 AS Name, 
                         dbo.Customers.CustName2 AS Name2, dbo.Customers.CustAddress1 AS Address, dbo.Customers.CustAddress2 AS Address2, 
                         dbo.Customers.CustCountry * 10000 + dbo.Customers.CustCountryCol * 100 + dbo.Customers.CustCountryWs AS CountryId, dbo.Cities.CityCode AS Zip, dbo.Cities.CityDesc AS City, 
                         dbo.Customers.CustLanguage * 10000 + dbo.Customers.CustLanguageCol * 100 + dbo.Customers.CustLanguageWs AS LanguageId, dbo.Customers.CustVat AS VatNumber, dbo.Customers.CustBankName AS BankName, 
                         dbo.Customers.CustBankAccount AS BankAccount, dbo.Customers.CustTelephone AS Phone, dbo.Customers.CustFaxNumber AS Fax, dbo.Customers.CustEmail AS Email, dbo.Customers.CustVATAppl AS VatRegime, 
                         dbo.Customers.ColDelete AS DeleteCode, countries.countrydescription, 'C' as CompanyTypeCode
FROM            dbo.Customers LEFT OUTER JOIN
                         dbo.Cities ON dbo.Customers.CustCity = dbo.Cities.CityNumber AND dbo.Customers.CustCityCol = dbo.Cities.ColRoot AND dbo.Customers.CustCityWs = dbo.Cities.WsRoot
                    left outer join Countries on dbo.Customers.CustCountry=countries.countrynumber and dbo.Customers.CustCountryCol=countries.colroot and dbo.Customers.CustCountryWs=countries.wsroot
WHERE        (dbo.Customers.CustNumber > 0)";
        }

        /// <summary>
        /// Adds 10000000 to the packed id: SupplNumber 5, ColRoot 0 and WsRoot 1 give 50001 +
        /// 10000000 = 10050001, while the customer with the same key gives 50001. Every row carries
        /// CompanyTypeCode 'S', and only suppliers numbered above zero are returned.
        /// </summary>
        private string getSupplierQuery()
        {
            return $@"
SELECT        dbo.Suppliers.SupplNumber * 10000 + dbo.Suppliers.ColRoot * 100 + dbo.Suppliers.WsRoot+10000000 AS CompanyId, dbo.Suppliers.SupplCode AS SupplierCode, dbo.Suppliers.SupplName1 AS Name, 
                         dbo.Suppliers.SupplName2 AS Name2, dbo.Suppliers.SupplAddress1 AS Address, dbo.Suppliers.SupplAddress2 AS Address2, 
                         dbo.Suppliers.SupplCountry * 10000 + dbo.Suppliers.SupplCountryCol * 100 + dbo.Suppliers.SupplCountryWs AS CountryId, dbo.Cities.CityCode AS Zip, dbo.Cities.CityDesc AS City, 
                         dbo.Suppliers.SupplLanguage * 10000 + dbo.Suppliers.SupplLanguageCol * 100 + dbo.Suppliers.SupplLanguageWs AS LanguageId, dbo.Suppliers.SupplVat AS VatNumber, dbo.Suppliers.SupplBankName AS BankName, 
                         dbo.Suppliers.SupplBankAccount AS BankAccount, dbo.Suppliers.SupplTelephone AS Phone, dbo.Suppliers.SupplFaxNumber AS Fax, dbo.Suppliers.SupplEmail AS Email, dbo.Suppliers.SupplVATAppl AS VatRegime, 
                         dbo.Suppliers.ColDelete AS DeleteCode, countries.countrydescription, 'S' as CompanyTypeCode
FROM            dbo.Suppliers LEFT OUTER JOIN
                         dbo.Cities ON dbo.Suppliers.SupplCity = dbo.Cities.CityNumber AND dbo.Suppliers.SupplCityCol = dbo.Cities.ColRoot AND dbo.Suppliers.SupplCityWs = dbo.Cities.WsRoot
                    left outer join Countries on dbo.Suppliers.SupplCountry=countries.countrynumber and dbo.Suppliers.SupplCountryCol=countries.colroot and dbo.Suppliers.SupplCountryWs=countries.wsroot
WHERE        (dbo.Suppliers.SupplNumber > 0)";
        }

        /// <summary>
        /// BrandId uses the same packing as the other ids. The description is taken from MultiLang
        /// 1, MultiTable 82 and rows not marked deleted, matched on the brand's full key, and it is
        /// NULL when absent. Only brands numbered above zero are listed.
        /// </summary>
        private string getBrandQuery()
        {
            return $@"
SELECT        dbo.Brands.BrandNumber * 10000 + dbo.Brands.ColRoot * 100 + dbo.Brands.WsRoot AS BrandId, dbo.Brands.BrandCode, dbo.Descriptions.MultiDescription AS Description
FROM            dbo.Brands LEFT OUTER JOIN
                         dbo.Descriptions ON dbo.Brands.BrandNumber = dbo.Descriptions.MultiCode AND dbo.Descriptions.MultiLang = 1 AND dbo.Descriptions.MultiCodeCol = dbo.Brands.ColRoot AND dbo.Descriptions.MultiCodeWs = dbo.Brands.WsRoot AND 
                         dbo.Descriptions.MultiTable = 82 AND dbo.Descriptions.ColDelete = 0
WHERE        (dbo.Brands.BrandNumber > 0)";
        }
    }
}
