-- The legacy (V6) back office that DraviNix.Sync.SyncWithLegacyData reads and writes: another
-- program's database, made here with only the tables and columns the sync's queries use and a few rows.
-- Keys are number, ColRoot and WsRoot; -1 rows are V6's "none" rows that its inner joins need.
CREATE TABLE dbo.ObjectList (ObjectColNumber int, ObjectColName1 varchar(50), ObjectColCity int, ObjectType int, ObjectColTop int);
CREATE TABLE dbo.Cities (CityNumber int, ColRoot int, WsRoot int, CityCode varchar(15), CityDesc varchar(50));
CREATE TABLE dbo.Countries (CountryNumber int, ColRoot int, WsRoot int, CountryDescription varchar(50));
CREATE TABLE dbo.Brands (BrandNumber int, ColRoot int, WsRoot int, BrandCode varchar(20));
CREATE TABLE dbo.Descriptions (MultiNumber int, ColRoot int, WsRoot int, MultiCode int, MultiCodeCol int, MultiCodeWs int, MultiTable int,
  MultiLang int, MultiLangCol int, MultiLangWs int, MultiDescription varchar(100), MultiExt varchar(20), Collect int, ColConfirm bit, ColDelete bit);
CREATE TABLE dbo.FamilyDefs (FamilyDefNumber int, ColRoot int, WsRoot int, FamilyDefLevel int, ColDelete bit);
CREATE TABLE dbo.Families (FamilyNumber int, ColRoot int, WsRoot int, FamilyCode varchar(20), FamilySgroup int, FamilySgroupCol int, FamilySgroupWs int,
  FamilyGroup int, FamilyGroupCol int, FamilyGroupWs int, FamilyDepart int, FamilyDepartCol int, FamilyDepartWs int);
CREATE TABLE dbo.Vatcodes (VatNumber int, ColRoot int, WsRoot int, VatCode varchar(10), VatPercent float);
CREATE TABLE dbo.Payments (PaymentNumber int, ColRoot int, WsRoot int, PaymentOnInvoice bit);
CREATE TABLE dbo.Customers (CustNumber int, ColRoot int, WsRoot int, CustCode varchar(20), CustName1 varchar(50), CustName2 varchar(50),
  CustAddress1 varchar(50), CustAddress2 varchar(50), CustCountry int, CustCountryCol int, CustCountryWs int, CustCity int, CustCityCol int, CustCityWs int,
  CustLanguage int, CustLanguageCol int, CustLanguageWs int, CustVat varchar(20), CustBankName varchar(50), CustBankAccount varchar(50),
  CustTelephone varchar(50), CustFaxNumber varchar(50), CustEmail varchar(50), CustVATAppl int, ColDelete bit);
CREATE TABLE dbo.Suppliers (SupplNumber int, ColRoot int, WsRoot int, SupplCode varchar(20), SupplName1 varchar(50), SupplName2 varchar(50),
  SupplAddress1 varchar(50), SupplAddress2 varchar(50), SupplCountry int, SupplCountryCol int, SupplCountryWs int, SupplCity int, SupplCityCol int, SupplCityWs int,
  SupplLanguage int, SupplLanguageCol int, SupplLanguageWs int, SupplVat varchar(20), SupplBankName varchar(50), SupplBankAccount varchar(50),
  SupplTelephone varchar(50), SupplFaxNumber varchar(50), SupplEmail varchar(50), SupplVATAppl int, ColDelete bit);
CREATE TABLE dbo.Seasons (SeasonNumber int, ColRoot int, WsRoot int, SeasonCode varchar(20));
CREATE TABLE dbo.ItemMains (ItemMainNumber int, ColRoot int, WsRoot int, ItemMainCode varchar(20), ItemMainBrand int, ItemMainBrandCol int, ItemMainBrandWs int,
  ItemMainFamily int, ItemMainFamilyCol int, ItemMainFamilyWs int, ItemMainSeason int, ItemMainSeasonCol int, ItemMainSeasonWs int,
  ItemMainPicture varchar(100), ItemMainInternet bit, ItemMainLock bit, ItemMainStock bit, ItemMainDesc2 varchar(50), ItemMainDesc3 varchar(50),
  ItemMainPackSale float, ItemMainType int, ColDelete bit);
CREATE TABLE dbo.ItemBooks (ItemBookItemMain int, ItemBookItemMainCol int, ItemBookItemMainWs int, ItemBookVat int, ItemBookVatCol int, ItemBookVatWs int, ItemBookSale varchar(20));
CREATE TABLE dbo.ItemExts (ItemExtNumber int, ColRoot int, WsRoot int, ItemExtMain int, ItemExtMainCol int, ItemExtMainWs int, ItemExtCode varchar(20),
  ItemExtShort varchar(20), ItemExtDesc varchar(50), ColDelete bit);
CREATE TABLE dbo.ItemPrices (ItemPriceItemExt int, ItemPriceItemExtCol int, ItemPriceItemExtWs int, ItemPriceTariff int, ItemPriceTariffCol int, ItemPriceTariffWs int, ItemPricePrice float);
CREATE TABLE dbo.ItemBarcs (ItemBarcItemMain int, ItemBarcItemMainCol int, ItemBarcItemMainWs int, ItemBarcBarcode varchar(20), ColDelete bit);
CREATE TABLE dbo.ItemSuppliers (ItemSupplNumber int, ColRoot int, WsRoot int, ItemSupplItemExt int, ItemSupplItemExtCol int, ItemSupplItemExtWs int,
  ItemSupplSupplier int, ItemSupplSupplierCol int, ItemSupplSupplierWs int, ItemSupplReference varchar(30), ItemSupplBrut float, ItemSupplDisc float,
  ItemSupplMinimum float, ColDelete bit);
CREATE TABLE dbo.ItemQties (ItemQtyNumber int, ColRoot int, WsRoot int, ItemQtyItemExt int, ItemQtyItemExtCol int, ItemQtyItemExtWs int, ItemQtyCollect int);
CREATE TABLE dbo.ItemStocks (ItemStockNumber int, ColRoot int, WsRoot int, ItemStockItemQty int, ItemStockItemQtyCol int, ItemStockItemQtyWs int,
  ItemStockBrut float, ItemStockNet float, ItemStockQty float, ItemStockDateLast datetime);
CREATE TABLE dbo.TransactionHeaders (HeaderNumber int, ColRoot int, WsRoot int, HeaderAutoNumber float, HeaderDocument varchar(20), HeaderLearning bit,
  HeaderState int, HeaderType int, HeaderInv int, HeaderInvCol int, HeaderInvWs int, HeaderDeli int, HeaderDeliCol int, HeaderDeliWs int, HeaderRecInv int,
  HeaderDebt float, HeaderCustSuppl int, HeaderCustSupplCol int, HeaderCustSupplWs int, HeaderReference varchar(50), HeaderDateCreate datetime,
  HeaderDateInvoice datetime, HeaderDateDue datetime, HeaderUser int, HeaderUserCol int, HeaderUserWs int, HeaderCashier int, HeaderCashierCol int,
  HeaderCashierWs int, HeaderSeller int, HeaderSellerCol int, HeaderSellerWs int, HeaderSession float, HeaderVat bit, HeaderLoyActivity int,
  HeaderLoyCount float, HeaderLoyState int, HeaderLoyDate datetime, HeaderLoyType int, HeaderLoyPerc float, HeaderLoyPay float, HeaderDeliCust int,
  HeaderDeliCustCol int, HeaderDeliCustWs int, HeaderStock int, HeaderStockCol int, HeaderStockWs int, HeaderDiscSale float, HeaderCurrency int,
  HeaderCurrencyCol int, HeaderCurrencyWs int, HeaderHeader int, HeaderHeaderCol int, HeaderHeaderWs int, HeaderFlags int, HeaderTariffId int,
  HeaderTariffCol int, HeaderTariffWs int, HeaderVatId int, HeaderVatCol int, HeaderVatWs int, HeaderSignal varchar(50), Collect int, ColDelete bit, ColConfirm bit);
CREATE TABLE dbo.TransactionDetails (DetailNumber int, ColRoot int, WsRoot int, DetailHeader int, DetailHeaderCol int, DetailHeaderWs int, DetailType int,
  DetailDetail int, DetailDetailCol int, DetailDetailWs int, DetailReturn datetime, DetailMultiVat int, DetailItem int, DetailItemCol int, DetailItemWs int,
  DetailLot int, DetailLotCol int, DetailLotWs int, DetailFinType int, DetailFamily int, DetailFamilyCol int, DetailFamilyWs int, DetailDesc varchar(100),
  DetailAmountBrut float, DetailAmountNet float, DetailBenifit float, DetailDiscItem float, DetailCostItem float, DetailDiscTot float, DetailGlobDiscount float,
  DetailQuantity float, DetailQuantityDelivery float, DetailBookkeeping varchar(20), DetailVat int, DetailVatCol int, DetailVatWs int, DetailItemReference int,
  DetailItemReferenceCol int, DetailItemReferenceWs int, DetailItemSignal varchar(50), DetailTariff int, DetailTariffCol int, DetailTariffWs int,
  DetailLotDest int, DetailLotDestCol int, DetailLotDestWs int, DetailActionDetail int, DetailActionDetailCol int, DetailActionDetailWs int,
  Collect int, ColDelete bit, ColConfirm bit, DetailFlags int, DetailOrder int, DetailLotSuppl int, DetailLotSupplCol int, DetailLotSupplWs int);
CREATE TABLE dbo.TransactionPayments (PayNumber int, ColRoot int, WsRoot int, PayHeader int, PayHeaderCol int, PayHeaderWs int, PayPayment int,
  PayPaymentCol int, PayPaymentWs int, PayAmount float, PayAmountCurr float, PayCheckNb varchar(20), PayBank varchar(20), PayPoint int,
  PayIOCash int, PayIOCashCol int, PayIOCashWs int, Collect int, ColDelete bit, ColConfirm bit);
CREATE TABLE dbo.Cashiers (CashierNumber int, ColRoot int, WsRoot int, CashierCode varchar(20));
CREATE TABLE dbo.Currencies (CurrencyNumber int, ColRoot int, WsRoot int, CurrencyCode varchar(3));
CREATE TABLE dbo.tm_commands (Tm_Command varchar(max), TM_ProcessedState int, TM_SHOPMASK varchar(20), TM_SERVERMASK varchar(20));
GO
-- One shop, its city and country.
INSERT INTO dbo.ObjectList VALUES (1, 'Winkel Brugge', 1, 2, 0);
INSERT INTO dbo.Cities VALUES (1, 0, 0, '8000', 'Brugge');
INSERT INTO dbo.Countries VALUES (1, 0, 0, 'België');
-- A brand, a level-1 family (Brood) and a level-2 one (Grijs brood), the family BR01 under both.
INSERT INTO dbo.Brands VALUES (1, 1, 1, 'BAK');
INSERT INTO dbo.FamilyDefs VALUES (1, 1, 1, 1, 0), (2, 1, 1, 2, 0);
INSERT INTO dbo.Families VALUES (1, 1, 1, 'BR01', 2, 1, 1, 1, 1, 1, -1, -1, -1);
-- VAT 21 % and 6 %, payment Cash (not on invoice).
INSERT INTO dbo.Vatcodes VALUES (1, 1, 1, 'A', 21), (2, 1, 1, 'C', 6);
INSERT INTO dbo.Payments VALUES (1, 1, 1, 0);
-- Descriptions: table 5 items (two versions of the bread's, the latest counts), 16 VAT, 20 payments,
-- 82 brands, 90 family definitions; language 1 Dutch, 2 the second language.
INSERT INTO dbo.Descriptions VALUES
  (10, 1, 1, 1, 1, 1, 5, 1, 0, 0, 'Brood', '', 1, 0, 0),
  (11, 1, 1, 1, 1, 1, 5, 1, 0, 0, 'Volkoren brood', '', 1, 0, 0),
  (12, 1, 1, 2, 1, 1, 5, 1, 0, 0, 'Appeltaart', '', 1, 0, 0),
  (13, 1, 1, 1, 1, 1, 16, 2, 0, 0, 'TVA 21', '', 1, 0, 0),
  (14, 1, 1, 2, 1, 1, 16, 2, 0, 0, 'TVA 6', '', 1, 0, 0),
  (15, 0, 0, 1, 0, 0, 20, 1, 0, 0, 'Cash', '', 1, 0, 0),
  (16, 1, 1, 1, 1, 1, 82, 1, 0, 0, 'Bakkerij', '', 1, 0, 0),
  (17, 1, 1, 1, 1, 1, 82, 2, 0, 0, 'Boulangerie', '', 1, 0, 0),
  (18, 1, 1, 1, 1, 1, 90, 1, 0, 0, 'Brood', '', 1, 0, 0),
  (19, 1, 1, 2, 1, 1, 90, 1, 0, 0, 'Grijs brood', '', 1, 0, 0);
-- A customer, one without a country (the sync can't take it), V6's "none" customer, a supplier.
INSERT INTO dbo.Customers VALUES
  (7, 1, 1, 'K007', 'Peeters', 'Anna', 'Markt 1', '', 1, 0, 0, 1, 0, 0, 1, 0, 0, 'BE0123456749', '', '', '050123456', '', 'anna@peeters.be', 0, 0),
  (8, 1, 1, 'K008', 'Janssens', '', 'Zand 2', '', -1, -1, -1, 1, 0, 0, 1, 0, 0, '', '', '', '', '', '', 0, 0),
  (-1, -1, -1, '', '', '', '', '', -1, -1, -1, -1, -1, -1, -1, -1, -1, '', '', '', '', '', '', 0, 0);
INSERT INTO dbo.Suppliers VALUES
  (5, 1, 1, 'L005', 'Meelfabriek', '', 'Kaai 3', '', 1, 0, 0, 1, 0, 0, 1, 0, 0, 'BE0987654321', '', '', '050654321', '', '', 0, 0);
INSERT INTO dbo.Seasons VALUES (1, 1, 1, 'Altijd');
-- Two items: the bread (6 %, with a barcode, a supplier, a picture and 12 in stock in shop 1) and a cake.
INSERT INTO dbo.ItemMains VALUES
  (1, 1, 1, 'V6BROOD', 1, 1, 1, 1, 1, 1, 1, 1, 1, 'brood.png', 0, 0, 1, '', '', 1, 0, 0),
  (2, 1, 1, 'V6TAART', 1, 1, 1, 1, 1, 1, 1, 1, 1, '', 0, 0, 0, '', '', 1, 0, 0);
INSERT INTO dbo.ItemBooks VALUES (1, 1, 1, 2, 1, 1, '700000'), (2, 1, 1, 2, 1, 1, '700000');
INSERT INTO dbo.ItemExts VALUES (1, 1, 1, 1, 1, 1, 'V6BROOD', 'BROOD', 'Volkoren brood', 0), (2, 1, 1, 2, 1, 1, 'V6TAART', 'TAART', 'Appeltaart', 0);
INSERT INTO dbo.ItemPrices VALUES (1, 1, 1, 1, 1, 1, 3.2), (2, 1, 1, 1, 1, 1, 12.5);
INSERT INTO dbo.ItemBarcs VALUES (1, 1, 1, '5412345678903', 0);
INSERT INTO dbo.ItemSuppliers VALUES (1, 1, 1, 1, 1, 1, 5, 1, 1, 'MF-VB', 1.1, 0, 1, 0);
INSERT INTO dbo.ItemQties VALUES (1, 1, 1, 1, 1, 1, 1);
INSERT INTO dbo.ItemStocks VALUES (1, 1, 1, 1, 1, 1, 12, 12, 12, NULL);
INSERT INTO dbo.Cashiers VALUES (1, 1, 1, 'KAS1'), (-1, -1, -1, '');
INSERT INTO dbo.Currencies VALUES (1, 1, 1, 'EUR');
-- V6's "none" header, a sale of 2 breads paid cash (header 100) and a reception of 24 breads from the
-- supplier in shop 1 (header 200).
INSERT INTO dbo.TransactionHeaders (HeaderNumber, ColRoot, WsRoot, HeaderDocument, HeaderLearning, HeaderState, HeaderType, HeaderInv, HeaderInvCol, HeaderInvWs,
  HeaderDeli, HeaderDeliCol, HeaderDeliWs, HeaderRecInv, HeaderCustSuppl, HeaderCustSupplCol, HeaderCustSupplWs, HeaderReference, HeaderDateCreate, HeaderDateDue,
  HeaderCashier, HeaderCashierCol, HeaderCashierWs, HeaderSeller, HeaderSellerCol, HeaderSellerWs, HeaderVat, HeaderAutoNumber, HeaderSession) VALUES
  (-1, -1, -1, '', 0, 9, 0, -1, -1, -1, -1, -1, -1, 0, -1, -1, -1, '', '2000-01-01', '2000-01-01', -1, -1, -1, -1, -1, -1, 1, 0, 0),
  (100, 1, 1, '100', 0, 0, 1, -1, -1, -1, -1, -1, -1, 0, -1, -1, -1, '', '2026-12-01T10:15:30', '2026-12-01', 1, 1, 1, 1, 1, 1, 1, 100, 1),
  (200, 1, 2, 'R200', 0, 0, 6, -1, -1, -1, -1, -1, -1, 0, 5, 1, 1, 'Levering 4711', '2026-12-02T08:00:00', '2026-12-02', 1, 1, 1, 1, 1, 1, 0, 0, 1);
INSERT INTO dbo.TransactionDetails (DetailNumber, ColRoot, WsRoot, DetailHeader, DetailHeaderCol, DetailHeaderWs, DetailType, DetailItem, DetailItemCol, DetailItemWs,
  DetailDesc, DetailAmountBrut, DetailAmountNet, DetailBenifit, DetailDiscTot, DetailQuantity, DetailQuantityDelivery, DetailVat, DetailVatCol, DetailVatWs,
  DetailFlags, DetailOrder) VALUES
  (1000, 1, 1, 100, 1, 1, 0, 1, 1, 1, 'Volkoren brood', 3.2, 6.4, 0, 0, 2, 0, 2, 1, 1, 0, 1),
  (2000, 1, 2, 200, 1, 2, 0, 1, 1, 1, 'Volkoren brood', 1.1, 26.4, 0, 0, 24, 24, 2, 1, 1, 0, 1);
INSERT INTO dbo.TransactionPayments (PayNumber, ColRoot, WsRoot, PayHeader, PayHeaderCol, PayHeaderWs, PayPayment, PayPaymentCol, PayPaymentWs, PayAmount, PayAmountCurr)
  VALUES (1, 1, 1, 100, 1, 1, 1, 1, 1, 6.4, 6.4);
