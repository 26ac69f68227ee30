/*
 * Builds the SQL text for reading a legacy database into sync data: item families, sales
 * transactions after a given date, stock, goods receptions with their detail lines, and item
 * suppliers. Each method only returns a string and runs nothing. Several queries fold a row's
 * three-part key (number, ColRoot, WsRoot) into one integer, and supplier ids are built the same
 * way in the reception and item-supplier queries, so those two results can be matched on
 * SupplierId. The file also declares a small stock record and two delegate types.
 */
using System;
using System.Data.Common;
using Newtonsoft.Json;
using System.Linq;

using log4net;
using log4net.Config;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Sync

{
    public partial class SyncWithLegacyData
    {
        #region Functions
        /// <summary>
        /// Returns one row per level-1 family definition. The id folds the three-part key into one
        /// number, e.g. FamilyDefNumber 12, ColRoot 3, WsRoot 4 gives 120000 + 300 + 4 = 120304;
        /// the parts stay apart only while ColRoot and WsRoot are within 0–99. Every row gets
        /// department 10000. The description join is outer, so a family with no matching language-1
        /// description still comes back, with a NULL Description. Deleted families are returned
        /// too, with ColDelete as deletecode.
        /// </summary>
        private string getItemFamilyQuery()
        {
            return @"
SELECT        dbo.FamilyDefs.FamilyDefNumber * 10000 + dbo.FamilyDefs.ColRoot * 100 + dbo.FamilyDefs.WsRoot AS ItemFamilyId, dbo.Descriptions.MultiDescription AS Description, 10000 AS ItemDepartmentId, 
                         dbo.FamilyDefs.ColDelete AS deletecode
FROM            dbo.FamilyDefs LEFT OUTER JOIN
                         dbo.Descriptions ON dbo.FamilyDefs.FamilyDefNumber = dbo.Descriptions.MultiCode AND dbo.FamilyDefs.ColRoot = dbo.Descriptions.MultiCodeCol AND dbo.FamilyDefs.WsRoot = dbo.Descriptions.MultiCodeWs AND 
                         dbo.Descriptions.MultiLang = 1 AND dbo.Descriptions.MultiLangCol = 0 AND dbo.Descriptions.MultiLangWs = 0 AND dbo.Descriptions.MultiTable = 90 AND dbo.Descriptions.ColDelete = 0
WHERE        (dbo.FamilyDefs.FamilyDefLevel = 1)
";
        }

        /// <summary>
        /// Returns one row per detail line of undeleted, non-learning type-1 headers created
        /// strictly after lastTransactionDate; the date is formatted into the SQL literal down to
        /// whole seconds. A header with no detail lines still yields one row, with the line columns
        /// set to their defaults ('' , 0 or -1). Headers are kept if none of their payments has
        /// PaymentOnInvoice set, or if one does and the header points to an invoice (all three
        /// invoice key parts not -1). The invoice, delivery, customer, cashier and seller joins are
        /// inner, so a header missing any of them is left out. Rows are ordered by creation time,
        /// then document.
        /// </summary>
        private string getSalesTransactions(DateTime lastTransactionDate)
        {
            // v1_NetSW is the amount without VAT and v1_NetS with VAT, converted according to
            // headervat: with headervat 1, amount 121 and 21 percent, NetSW = 121 / 1.21 = 100 and
            // NetS stays 121. When no VAT row matches, the converted column is NULL. v1_Damaged
            // tests bit 15 of detailflags: 32769 ^ 32768 = 1 < 32768 gives 1, while 5 ^ 32768 =
            // 32773 gives 0.
            return $@"
 SELECT 
			 ( dateadd(d, 0, datediff(d,0,th.headerdatecreate))  ) as v1_Date  
			 , ( datename(hh , th.headerdatecreate ) + ':' + datename( mi , th.headerdatecreate) + ':' + datename(ss, th.headerdatecreate ) ) as v1_Time   
			 , ( case when CustCode is null then '' else CustCode end ) as v1_CustCode 
			 , ( case when CustName1 is null then '' else CustName1 end ) as v1_CustName 
			 , ( case when ca.CashierCode is null then '' else ca.CashierCode end ) as v1_CashCode 
			 , ( case when se.CashierCode is null then '' else se.CashierCode end ) as v1_SellerCode 
			 , th.headerDocument as v1_Doc 
			 , ( case when th_inv.headerDocument is null then '' else th_inv.headerdocument end  ) as v1_Invoice 
			 , ( case when th_deli.headerdocument is null then '' else th_deli.headerdocument end  ) as v1_Delivery 
			 , th.headernumber as  v1_DocId 
			 , th.colroot   as v1_DocCol 
			 , th.wsroot as v1_docws 
			 , 0 as v1_Type 
			 , th.headervat as v1_VatIncl 
			 , th.headerState as v1_Status 
			 , ( case when custvat is null then '' else custvat end ) as v1_custvat 
			 , case when v4.v4_ItemCode is null then '' else v4.v4_ItemCode end as v1_ItemCode 
			 , case when td.detaildesc is null then '' else td.detaildesc end as v1_ItemDesc  
			 , case when td.detailorder is null then 0 else td.detailorder end as v1_ItemOrder 
			 , case when td.detailquantity is null then 0 else td.detailquantity end  as v1_QtyS  
			 , case when td.detailamountnet is null then 0 else case th.headervat when 0  then td.detailamountnet else td.detailamountnet / ( 1 + ( v2_vatpercent / 100 ))  end end  as v1_NetSW  
			 , case when td.detailamountnet is null then 0 else case th.headervat when 1  then td.detailamountnet else td.detailamountnet * ( 1 + ( v2_vatpercent / 100 ))  end end  as v1_NetS  
			 , case when td.detailbenifit is null then 0 else td.detailbenifit end  as v1_ben  
			 , case when td.detailAmountBrut is null then 0 else td.detailAmountbrut end  as v1_Brut 
			 , case when td.detaildiscTot is null then 0 else td.detaildiscTot end as v1_ItemDisc 
			 , case when td.detailVat is null then -1 else td.detailVat end as v1_VatId  
			 , case when td.detailVatCol is null then -1 else td.detailVatCol end as v1_VatCol 
			 , case when td.detailVatWs is null then -1 else td.detailVatWs end as v1_VatWs 
			 , case when v2_VatPercent is null then 0 else v2_VatPercent end as v1_VatPercent 
			 , case when v2_VatCode is null then '' else v2_vatCode end as v1_VatCode  
			 , case when v2_VatDesc is null then '' else v2_VatDesc end as v1_VatDesc 
			 , Case when ( 32768 ^ td.detailflags )  < 32768 then 1 else 0 end as v1_Damaged 
			, case when v4.v4_Brand is null or v4.v4_Brand='' then '???' else v4.v4_Brand end as v1_brand
			, v4.ItemMainCode
            , th.headerCustSuppl, th.headercustsupplcol, th.headercustSupplWs
 			, td.detailvat, td.detailvatcol, td.detailVatWs
from transactionheaders as th 
	left outer join (select max(case when pa.paymentoninvoice=1 then 1 else 0 end) as 'paymentoninvoice',tsp.payheader,tsp.payheadercol,tsp.payheaderws  
						from TransactionPayments as tsp 
							inner join Payments as pa  
								on tsp.paypayment=pa.PaymentNumber and tsp.PayPaymentCol=pa.ColRoot and tsp.PayPaymentWs=pa.WsRoot 
						group by tsp.payheader,tsp.payheadercol,tsp.payheaderws  
					) as tp 
				on th.headernumber=tp.payheader and th.colroot=tp.payheaderCol and th.wsroot=tp.payheaderWs  
	left outer join transactiondetails as td 
				on  ( th.headernumber = td.detailheader and th.colroot = td.detailheadercol and th.wsroot = td.detailheaderws ) 
	inner join transactionHeaders as th_inv 
				on (th.headerinv = th_Inv.headernumber and th.headerinvcol = th_inv.colroot and th.headerinvws = th_inv.wsroot) 
	inner join transactionHeaders as th_Deli 
				on (th.headerdeli = th_deli.headernumber and th.headerdelicol = th_deli.colroot and th.headerdeliws = th_deli.wsroot) 
	left outer join ( select VatPercent as v2_VatPercent , vatCode as v2_VatCode , de.MultiDescription as v2_VatDesc , vat.vatnumber as v2_id , vat.colroot as v2_Col , vat.wsroot as v2_Ws 
					   From VatCodes as vat 
							inner join Descriptions as de 
								on ( vat.vatnumber = de.MultiCode and vat.ColRoot = de.MultiCodeCol and vat.WsRoot = de.MultiCodeWs ) 
						Where de.MultiLang = 2 and de.MultilangCol = 0 and de.MultiLangWs = 0 and de.MultiTable = 16 ) as v2 
				on ( v2_id = td.detailvat and v2_Col = td.detailvatcol and v2_Ws = td.detailVatWs ) 
	inner join Customers as cu 
				on ( th.headerCustSuppl = cu.custnumber and th.headercustsupplcol = cu.colroot and th.headercustSupplWs = cu.wsroot ) 
	inner join Cashiers as ca 
				on ( th.HeaderCashier = ca.cashiernumber and th.headercashiercol = ca.colroot and th.headerCashierWs = ca.wsroot ) 
	inner join Cashiers as se 
				on ( th.HeaderSeller = se.cashiernumber and th.headersellercol = se.colroot and th.headersellerWs = se.wsroot ) 
	left outer join (select Ite.ItemExtCode  as v4_ItemCode 
						   , Ite.ItemExtNumber as v4_Id 
						   , Ite.ColRoot as v4_Col 
						   , Ite.WsRoot as v4_Ws 
						   , brand.multidescription as v4_brand
						   , itm.ItemMainCode 
					   From ItemExts as Ite 
					   inner join itemmains as itm on ite.itemextmain=itm.itemmainnumber and ite.itemextmaincol=itm.colroot and ite.itemextmainws=itm.wsroot 
					   inner join descriptions as brand on brand.multicode=itm.itemmainbrand and brand.multicodecol=itm.itemmainbrandcol and brand.multicodews=itm.itemmainbrandws 
					 and brand.multitable=82 and brand.multilang=2 and brand.multilangcol=0 and brand.multilangws=0) as v4 
				 on ( v4.v4_Id = td.detailItem and v4.v4_col = td.detailitemcol and v4.v4_ws = td.detailItemWs ) 
Where 
		 (th.headerstate = 0  ) 
		 and th.headerlearning = 0 
		 and th.headertype = 1
		 and (
		        (tp.PaymentOnInvoice=0 or tp.PaymentOnInvoice is null)
				or ( th.headerinv<>-1 and th.HeaderInvCol<>-1 and th.HeaderInvWs<>-1 and tp.PaymentOnInvoice=1 )
			 )
        and th.headerdatecreate>'{lastTransactionDate:yyyy-MM-ddTHH:mm:ss}'
order by th.headerdatecreate, v1_doc
";
        }

        /// <summary>
        /// Each row is one item/warehouse stock record, ordered by item code and then warehouse.
        /// The latest description is picked by scoring each row as MultiNumber*100 + ColRoot*10 +
        /// WsRoot; for example MultiNumber 7, ColRoot 1, WsRoot 2 scores 712, and the highest score
        /// per code and language wins.
        /// </summary>
        private string getStockQuery()
        {
            // Only stock-managed, undeleted items with a nonzero quantity are read. The
            // description join is inner, so an item without a language-1 description is left out
            // entirely; of its versions only the latest is joined, as in getItemDescriptionQuery.
            return @"
Select itq.ItemQtyCollect as WarehouseId, Ite.ItemExtCode ,  Ite.ItemExtShort , Ite.ItemExtDesc  , Itm_d.MultiDescription as Itm_Desc   , Itm.ItemMainDesc2 , Itm.ItemMainPackSale , Itm.ItemMainType   , ItS.ItemStockBrut as StockBrut , ItS.ItemStockNet as stocknet , Its.ItemStockQty as StockQty , Br.BrandCode , Fa.Familycode , se.SeasonCode  FROM  ItemExts as Ite 
 INNER JOIN ItemMains AS Itm ON (ite.ItemExtMainWs = itm.WsRoot AND ite.ItemExtMainCol = itm.ColRoot AND ite.ItemExtMain = itm.ItemMainNumber) 
 INNER JOIN Families as fa ON (itm.ItemMainFamilyWs = Fa.WsRoot AND itm.ItemMainFamilyCol = Fa.ColRoot AND itm.ItemMainFamily = Fa.FamilyNumber)
 INNER JOIN Seasons AS se ON (itm.ItemMainSeasonWs = se.WsRoot AND itm.ItemMainSeasonCol = se.ColRoot AND itm.ItemMainSeason = se.SeasonNumber) 
 INNER JOIN Brands as br ON (itm.ItemMainBrandWs = Br.WsRoot AND itm.ItemMainBrandCol = Br.ColRoot AND itm.ItemMainBrand = Br.BrandNumber) 
 inner join Descriptions as Itm_D on ( Itm_D.MultiCode = Itm.ItemMainnumber and Itm_D.Multicodecol = Itm.colroot and Itm_D.Multicodews = Itm.Wsroot )  
 INNER JOIN ItemQties AS itq ON  (itq.ItemQtyItemExtWs = ite.WsRoot AND itq.ItemQtyItemExtCol = ite.ColRoot AND itq.ItemQtyItemExt = ite.ItemExtNumber)  INNER JOIN ItemStocks AS its ON (its.ItemStockItemQtyWs = itq.WsRoot AND its.ItemStockItemQtyCol = itq.ColRoot AND its.ItemStockItemQty = itq.ItemQtyNumber ) 
  where  itm.ItemMainStock =1  and Itm.ColDelete = 0 and Ite.ColDelete = 0  and Itm_D.MultiTable  = 5  and Itm_D.MultiLang = 1 and Itm_D.MultiLangCol = 0 and Itm_D.MultiLangws = 0 and Its.ItemStockQty <> 0  
  and (Itm_D.MultiNumber * 100 + Itm_D.ColRoot * 10 + Itm_D.WsRoot) IN (SELECT MAX(MultiNumber * 100 + ColRoot * 10 + WsRoot) FROM Descriptions
    WHERE MultiTable = 5 AND MultiDescription <> '' GROUP BY MultiCode, MultiCodeCol, MultiCodeWs, MultiLang)
  order by ite.ItemExtCode, WarehouseId
";
        }

        /// <summary>
        /// Returns undeleted, non-learning type-6 headers in creation order, each with the net
        /// total of its detail lines of type 0, 2 or 3. The join to that total is inner, so a
        /// header with none of those lines is left out. SupplierId matches getItemSupplierQuery:
        /// supplier 5, ColRoot 1, WsRoot 2 gives 50102 + 10000000 = 10050102.
        /// </summary>
        private string getReceptionQuery()
        {
            // Three columns share the name HeaderDocument: header, invoice and delivery, in that
            // order. A reader can tell them apart only by position. PosId repeats the header's
            // ColRoot.
            return @"
SELECT Th.HeaderNumber, Th.Colroot, Th.WsRoot, 
 Th.HeaderDocument, Th_Inv.HeaderDocument, Th_Deli.HeaderDocument, 
 Th.HeaderReference, Th.HeaderDateCreate, Th.HeaderDateDue, 
 vi.AmountNet , Th.HeaderState , Ca.CashierCode 
, Su.SupplCode , ( case when th_inv.HeaderRecInv is null then 0 else th_inv.HeaderRecInv end ) as RecapInvoice, su.SupplNumber*10000+su.ColRoot*100+su.WsRoot+10000000 as SupplierId, TH.ColRoot as PosId
 FROM TransactionHeaders as Th 
 inner join (  
 Select sum(Td.DetailAmountNet) as AmountNet , sum(abs(Td.DetailAmountNet)) as AmountNetAbs , sum(abs(Td.DetailQuantity)) as TotalQtyAbs , Td.DetailHeader , Td.DetailHeaderCol , Td.DetailHeaderWs 
 From TransactionDetails as Td 
 Where td.detailType in ( 0 , 2 , 3 ) 
 group by td.detailHeader , td.DetailHeaderCol , Td.DetailHeaderWs 
 ) as vi on ( th.headernumber = vi.detailheader and th.colroot = vi.detailheadercol and th.wsroot = vi.detailheaderws ) 
 inner join TransactionHeaders AS Th_inv on (th.headerInv  = th_inv.headernumber and th.headerInvCol = Th_inv.colroot and th.headerInvWs = th_inv.wsroot ) 
 inner join TransactionHeaders AS Th_Deli on (th.headerDeli  = th_Deli.headernumber and th.headerDeliCol = Th_Deli.colroot and th.headerDeliWs = th_Deli.wsroot ) 
 INNER JOIN Cashiers as ca ON (Th.HeaderCashierWs = Ca.WsRoot AND Th.HeaderCashierCol = Ca.ColRoot AND Th.HeaderCashier = Ca.CashierNumber ) 
 INNER JOIN Suppliers as Su ON (Th.HeaderCustSupplWs = Su.WsRoot AND Th.HeaderCustSupplCol = Su.ColRoot AND Th.HeaderCustSuppl = Su.SupplNumber) 
 WHERE Th.HeaderLearning = 0 and Th.HeaderType = 6 and Th.HeaderState = 0 ORDER BY Th.HeaderDateCreate";
        }

        /// <summary>
        /// Returns the detail lines of every header whose ColRoot is 1 and WsRoot is 2, with each
        /// line's header key so the lines can be matched back to their header. Rows are sorted by
        /// DetailOrder alone, so lines of different headers are interleaved. The item join is
        /// inner, so lines without an item are dropped. A missing brand gives '' in Merk.
        /// </summary>
        private string getReceptionDetailQuery()
        {
            // ItemCode falls back to '' only when the joined item's own code is NULL, since lines
            // without an item are already excluded.
            return @"
SELECT case when Ite.ItemExtCode is null then '' else ite.itemextcode end as ItemCode , TD.DetailDesc , TD.DetailQuantity 
 , TD.DetailAmountBrut, TD.DetailDiscTot, TD.DetailAmountNet  
 , TH.HeaderDateCreate, TD.DetailType , TD.DetailQuantityDelivery  
 , case when brands.BrandCode IS null then '' else brands.BrandCode end as 'Merk', TH.HeaderNumber, TH.ColRoot, TH.WsRoot
 FROM TransactionDetails as td 
 inner join ItemExts as Ite on ( Ite.WsRoot = TD.DetailItemWs AND Ite.ColRoot = TD.DetailItemCol AND Ite.ItemExtNumber = TD.DetailItem ) 
 inner join itemmains as itm on ite.ItemExtMain=itm.ItemMainNumber and ite.ItemExtMainCol = itm.ColRoot and ite.ItemExtMainWs = itm.wsroot 
 left outer join Brands on itm.itemmainbrand=brands.BrandNumber and itm.ItemMainBrandCol = brands.ColRoot and itm.ItemMainBrandWs=brands.WsRoot 
 INNER JOIN TransactionHeaders as th ON (TD.DetailHeaderWs = TH.WsRoot AND TD.DetailHeaderCol = TH.Colroot AND TD.DetailHeader = TH.HeaderNumber ) 
 where TH.ColRoot = 1 and TH.WsRoot = 2
 ORDER By TD.Detailorder";

        }

        /// <summary>
        /// Returns undeleted supplier links of undeleted items, ordered by SupplierId. Rows with an
        /// item number of 0 or a supplier number of 0 or less are skipped. ItemId folds the
        /// item-ext key, e.g. 42, 1, 2 gives 420102. SupplierId adds the same 10000000 offset as
        /// getReceptionQuery.
        /// </summary>
        private string getItemSupplierQuery()
        {
            return @"
select ItemSupplItemExt*10000+ItemSupplItemExtCol*100+ItemSupplItemExtWs as ItemId, 
    ItemMains.ItemMainCode,
    ItemSupplSupplier*10000+ItemSupplSupplierCol*100+ItemSupplSupplierWs+10000000 as SupplierId, 
    ItemSupplReference, itemSupplBrut, ItemSupplDisc, ItemSupplMinimum
from itemSuppliers
	inner join ItemExts on   ItemSuppliers.ItemSupplItemExt = ItemExts.ItemExtNumber AND ItemSuppliers.ItemSupplItemExtCol = ItemExts.ColRoot AND ItemSuppliers.ItemSupplItemExtWs = Itemexts.WsRoot
    inner join ItemMains on Itemexts.ItemExtMain = ItemMains.ItemMainNumber AND Itemexts.ItemExtMainCol = ItemMains.ColRoot AND Itemexts.ItemExtMainWs = ItemMains.WsRoot
where ItemSuppliers.coldelete=0 and ItemSupplItemExt<>0 and ItemSupplSupplier>0 and ItemMains.ColDelete=0
order by SupplierId";
        }
        /// <summary>
        /// Holds a warehouse id, product code and stock quantity. It is private, so only members of
        /// this class can create or read it.
        /// </summary>
        private class V6Stock
        {
            public int V6WarehouseId { get; set; }
            public string ProductCode { get; set; }
            public decimal QuantityStock { get; set; }
        }

        /// <summary>
        /// Takes a single line of log text; any method with that signature can be passed where a
        /// LogDelegate is expected.
        /// </summary>
        public delegate void LogDelegate(string logtext);

        /// <summary>
        /// Lets a method that consumes an open DbDataReader be passed around as a value; it is
        /// private to this class.
        /// </summary>
        private delegate void processDataFromReader(DbDataReader reader);
        #endregion
    }
}
