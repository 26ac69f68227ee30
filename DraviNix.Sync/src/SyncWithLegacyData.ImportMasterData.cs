/*
 * Imports legacy master data and sends local sales back to the legacy database. Each process
 * method takes one legacy row from a DbDataReader and creates or updates a matching entity in
 * contextMaster, found by a string form of the legacy id. Rows that point at a parent are skipped
 * when the parent is missing, so parents must be imported first: departments before families,
 * families before categories, and products and supplier companies before product suppliers. Most
 * methods only stage changes on contextMaster. ProcessBrands saves at once and keeps the brand
 * attribute in the shared brandAttribute field, and SendSales saves each sale as it is marked.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Sync
{
    public partial class SyncWithLegacyData
    {
        /// <summary>
        /// Returns without changes when the product, matched by ItemMainCode with its supplier rows
        /// loaded, or the supplier is missing. The supplier must be a company with the legacy
        /// SupplierId as external id that is flagged as a supplier. A supplier price row is keyed
        /// by supplier, reference and minimum quantity, so one reference with minimums 1 and 10
        /// gives two rows.
        /// </summary>
        void processProductSuppliers(DbDataReader reader)
        {
            var itemId = getValue<int>(reader, "ItemId");
            var itemMainCode = getValue<string>(reader, "ItemMainCode");
            var supplierId = getValue<int>(reader, "SupplierId");
            var itemSupplReference = getValue<string>(reader, "ItemSupplReference").Truncate(20);
            var itemSupplBrut = Convert.ToDecimal(getValue<double>(reader, "itemSupplBrut"));
            var itemSupplDisc = Convert.ToDecimal(getValue<double>(reader, "ItemSupplDisc"));
            var itemSupplMinimum = Convert.ToDecimal(getValue<double>(reader, "ItemSupplMinimum"));

            //Get Product
            var product = contextMaster.Products.Include(nameof(MasterData.Product.ProductSuppliers)).FirstOrDefault(x => x.ProductCode == itemMainCode);
            if (product == null) return;

            var supplier = contextMaster.Companies.FirstOrDefault(x => x.CompanyIdExternal == supplierId.ToString() && x.IsSupplier);
            if (supplier == null) return;

            // Only fills an empty default supplier, so the first supplier row met for a product
            // stays its default and later rows never replace it.
            if (!product.SupplierId.HasValue)
            {
                product.SupplierId = supplier.CompanyId;
            }

            // A row with an empty reference and a gross price of 0 adds no supplier price. An
            // empty reference with a price of 12.5 still adds one, with the empty reference as
            // part of its key.
            if (!String.IsNullOrEmpty(itemSupplReference) || itemSupplBrut > 0)
            {
                var productSupplier = product.ProductSuppliers.FirstOrDefault(x => x.SupplierId == supplier.CompanyId && x.SuppliersReference == itemSupplReference && x.Quantity1 == itemSupplMinimum);
                if (productSupplier == null)
                {
                    productSupplier = ProductBL.CreateProductSupplier();
                    productSupplier.SupplierId = supplier.CompanyId;
                    productSupplier.SuppliersReference = itemSupplReference;
                    productSupplier.Quantity1 = itemSupplMinimum;
                    product.ProductSuppliers.Add(productSupplier);
                }
                // Price and discount are written on both new and matched rows, so a re-import
                // overwrites them with the latest legacy values.
                productSupplier.Price1 = itemSupplBrut;
                productSupplier.Discount1 = itemSupplDisc;
            }
        }

        /// <summary>
        /// The barcode is looked up among all active barcodes, not just this product's. An existing
        /// active barcode is moved to the product named in the row, and a new one is only created
        /// when no active match exists.
        /// </summary>
        void processProductBarcodes(DbDataReader reader)
        {
            //get the exsisting product
            var barCode = (string)reader["Barcode"]; var productMainCode = (string)reader["ItemMainCode"];
            var product = contextMaster.Products.FirstOrDefault(i => i.ProductCode == productMainCode);
            if (product == null) return;
            //get the barcode
            var productBarcode = contextMaster.ProductBarcodes.FirstOrDefault(ib => ib.Barcode == barCode && ib.DeleteCOID == (int)DeleteStates.Active);
            if (productBarcode == null)
            {
                productBarcode = ProductBL.CreateProductBarcode();
                productBarcode.Barcode = barCode;
                contextMaster.ProductBarcodes.Add(productBarcode);
            }
            productBarcode.ProductId = product.ProductId;
            log(indentForLog + productBarcode);
        }

        /// <summary>
        /// Returns null unchanged, otherwise at most the first MaximumLength characters. For
        /// example, "Brussels" with 5 gives "Bruss", and a shorter text is returned whole.
        /// </summary>
        string truncate(string Text, int MaximumLength)
        {
            if (Text == null) return Text;
            return Text.Substring(0, Math.Min(Text.Length, MaximumLength));
        }

        /// <summary>
        /// Upserts a VAT rate keyed by the legacy VatId as a string. New rates start active, the
        /// code is also used as the description, and VatPercent is stored as a decimal exactly as
        /// read.
        /// </summary>
        void processVats(DbDataReader reader)
        {
            var vatExternalId = (int)reader["VatId"];
            var vatCode = getValue<string>(reader, "VatCode");
            var vat = contextMaster.Vats.FirstOrDefault(id => id.VatIdExternal == vatExternalId.ToString());
            if (vat == null)
            {
                vat = new MasterData.Vat()
                {
                    VatIdExternal = vatExternalId.ToString(),
                    DeleteCOID = (int)DeleteStates.Active
                };
                contextMaster.Vats.Add(vat);
            }
            vat.VatCode = vatCode;
            vat.Description = vatCode;
            vat.VatRate = Convert.ToDecimal(reader["VatPercent"]);
            log(indentForLog + vat);
        }

        /// <summary>
        /// Rows with a null or empty Description end the method before any lookup. The category key
        /// is the legacy string id compared as is, while the family it belongs to is found by the
        /// int ItemFamilyId turned into a string.
        /// </summary>
        void processCategories(DbDataReader reader)
        {
            var itemCategoryIdExternal = (String)reader["ItemCategoryId"];
            if (reader.IsDBNull(reader.GetOrdinal("Description"))) return;
            var description = (String)reader["Description"];
            if (String.IsNullOrEmpty(description)) return;
            var productCategory = contextMaster.ProductCategories.FirstOrDefault(id => id.ProductCategoryIdExternal == itemCategoryIdExternal);
            //get the ProductFamily
            var itemFamilyId = (int)reader["ItemFamilyId"];
            var productFamily = contextMaster.ProductFamilies.FirstOrDefault(pf => pf.ProductFamilyIdExternal == itemFamilyId.ToString());
            // This return comes before the create branch, so a category whose family has not been
            // imported yet is neither added nor updated.
            if (productFamily == null) return;
            if (productCategory == null)
            {
                productCategory = new MasterData.ProductCategory()
                {
                    ProductCategoryIdExternal = itemCategoryIdExternal,
                    DeleteCOID = (int)DeleteStates.Active
                };
                contextMaster.ProductCategories.Add(productCategory);
            }
            productCategory.Description = truncate(description, 50);
            productCategory.ProductFamilyId = productFamily.ProductFamilyId;
            log(indentForLog + productCategory);
        }

        /// <summary>
        /// Same upsert pattern as categories, one level up: a family is only created or updated
        /// when its department already exists. The description is cut to 50 characters.
        /// </summary>
        void processFamilies(DbDataReader reader)
        {
            var familyIdExternal = (int)reader["ItemFamilyId"];
            var productFamily = contextMaster.ProductFamilies.FirstOrDefault(id => id.ProductFamilyIdExternal == familyIdExternal.ToString());
            //get the ProductDepartment
            var itemDepartmentId = (int)reader["ItemDepartmentId"];
            var productDepartment = contextMaster.ProductDepartments.FirstOrDefault(pd => pd.ProductDepartmentIdExternal == itemDepartmentId.ToString());
            if (productDepartment == null) return;
            if (productFamily == null)
            {
                productFamily = new MasterData.ProductFamily()
                {
                    ProductFamilyIdExternal = familyIdExternal.ToString(),
                    DeleteCOID = (int)DeleteStates.Active
                };
                contextMaster.ProductFamilies.Add(productFamily);
            }
            productFamily.Description = truncate((string)reader["Description"], 50);
            productFamily.ProductDepartmentId = productDepartment.ProductDepartmentId;
            log(indentForLog + productFamily);
        }

        /// <summary>
        /// Yields one fixed row, department 10000 with a set description, so processDepartments
        /// creates or updates one department with external id "10000".
        /// </summary>
        string getItemDepartmentQuery()
        {
            return @"SELECT        10000 AS ItemDepartmentId, 'Departement 1' AS description";
        }

        /// <summary>
        /// Upserts a department by external id. New departments start active, and the description
        /// is overwritten on every run, cut to 50 characters.
        /// </summary>
        void processDepartments(DbDataReader reader)
        {
            var itemDepartmentIdExternal = (int)reader["ItemDepartmentId"];
            var productDepartment = contextMaster.ProductDepartments.FirstOrDefault(id => id.ProductDepartmentIdExternal == itemDepartmentIdExternal.ToString());
            if (productDepartment == null)
            {
                productDepartment = new MasterData.ProductDepartment()
                {
                    ProductDepartmentIdExternal = itemDepartmentIdExternal.ToString(),
                    DeleteCOID = (int)DeleteStates.Active
                };
                contextMaster.ProductDepartments.Add(productDepartment);
            }
            productDepartment.Description = truncate((string)reader["Description"], 50);
            log(indentForLog + productDepartment);
        }

        /// <summary>
        /// Brands are stored as values of one custom attribute of type Brand, which is found by
        /// brandAttributeDescription and kept in brandAttribute across calls. Each new brand value
        /// also gets a Lookup in brandMappingLookupGroup whose Description holds the legacy BrandId
        /// and whose AdditionalInfo holds the new value id. A brand name that already exists adds
        /// nothing, even when its BrandId differs.
        /// </summary>
        void ProcessBrands(DbDataReader reader)
        {
            string brandName = (string)reader["Description"];
            if (string.IsNullOrEmpty(brandName)) return;
            if (brandAttribute == null)
            {
                brandAttribute = contextMaster.CustomAttributes.FirstOrDefault(x => x.Description == brandAttributeDescription);
                if (brandAttribute == null)
                {
                    brandAttribute = CustomAttributeBL.Create();
                    brandAttribute.AttributeType = AttributeTypes.Brand;
                    brandAttribute.Description = brandAttributeDescription;
                    brandAttribute.VariableTypeCOID = (int)VariableTypes.Lookup;
                    contextMaster.CustomAttributes.Add(brandAttribute);
                    // The new attribute is saved at once, before its CustomAttributeId is copied
                    // into brand values.
                    contextMaster.SaveChanges();
                }
            }
            int brandId = (int)reader["BrandId"];
            var customAttributeValue = brandAttribute.CustomAttributeValues.FirstOrDefault(x => x.Description == brandName);
            if (customAttributeValue == null)
            {
                customAttributeValue = CustomAttributeBL.CreateValue();
                customAttributeValue.Description = brandName;
                customAttributeValue.CustomAttributeId = brandAttribute.CustomAttributeId;
                contextMaster.CustomAttributeValues.Add(customAttributeValue);
                // Saving here comes before the Lookup is built because the Lookup copies
                // CustomAttributeValueId as text.
                contextMaster.SaveChanges();
                var lookup = new Lookup
                {
                    DeleteCOID = (int)DeleteStates.Active,
                    LookupGroup = brandMappingLookupGroup,
                    Description = brandId.ToString(),
                    AdditionalInfo = customAttributeValue.CustomAttributeValueId.ToString()
                };
                contextMaster.Lookups.Add(lookup);
            }
        }

        /// <summary>
        /// Skips rows whose description is empty or a single ".". Payment methods are keyed by
        /// PaymentNumber, and new ones start active with rounding set to DoNotRound. Only the
        /// number is logged.
        /// </summary>
        void processPayments(DbDataReader reader)
        {
            var description = (string)reader["Description"];
            if (String.IsNullOrEmpty(description) || description == ".") return;
            //get the payment
            var paymentNumber = (int)reader["PaymentNumber"];
            var paymentMethod = contextMaster.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodIdExternal == paymentNumber.ToString());
            if (paymentMethod == null)
            {
                paymentMethod = new MasterData.PaymentMethod()
                {
                    PaymentMethodIdExternal = paymentNumber.ToString(),
                    DeleteCOID = (int)DeleteStates.Active,
                    RoundingModeCOID = (int)RoundingModes.DoNotRound
                };
                contextMaster.PaymentMethods.Add(paymentMethod);
            }
            paymentMethod.Description = description;
            log(indentForLog + paymentNumber);
        }

        /// <summary>
        /// A company is matched by external id plus both type flags, so the same legacy id typed
        /// "S" and "C" gives two separate companies. A type code other than these clears both
        /// flags. A deleted legacy row never creates a company, but it marks an existing one as
        /// deleted.
        /// </summary>
        void ProcessCompanies(DbDataReader reader)
        {
            var externalCompanyId = (int)reader["CompanyId"];
            var DeleteStatus = (Boolean)reader["DeleteCode"];
            var IsSupplier = getValue<string>(reader, "CompanyTypeCode") == "S";
            var IsCustomer = getValue<string>(reader, "CompanyTypeCode") == "C";
            var company = contextMaster.Companies.FirstOrDefault(c => c.CompanyIdExternal == externalCompanyId.ToString() && c.IsSupplier == IsSupplier && c.IsCustomer == IsCustomer);
            if (company == null)
            {
                if (DeleteStatus == true) return;
                company = CompanyBL.New();
                company.CompanyIdExternal = externalCompanyId.ToString();
                contextMaster.Companies.Add(company);
            }
            company.Address = truncate(getValue<string>(reader, "Address"), 50);
            company.Address2 = truncate(getValue<string>(reader, "Address2"), 50);
            company.City = truncate(getValue<string>(reader, "City"), 50);
            company.DeleteCOID = DeleteStatus == true ? (int)DeleteStates.Deleted : (int)DeleteStates.Active;
            company.Email = truncate(getValue<string>(reader, "Email"), 50);
            company.Fax = truncate(getValue<string>(reader, "Fax"), 50);
            company.IsSupplier = IsSupplier;
            company.IsCustomer = IsCustomer;
            // When the merge setting is true for a customer, Name becomes the upper-cased Name
            // plus a space plus Name2, cut to 50 characters, and Name2 is cleared. For example,
            // "Dupont" and "Jean" become "DUPONT Jean".
            if (company.IsCustomer && syncSettings.CustomersMergeName1And2 != null && (bool)syncSettings.CustomersMergeName1And2)
            {
                company.Name = truncate(getValue<string>(reader, "Name").ToUpper() + " " + truncate(getValue<string>(reader, "Name2"), 50), 50);
                company.Name2 = null;
            }
            else
            {
                company.Name = truncate(getValue<string>(reader, "Name"), 50);
                company.Name2 = truncate(getValue<string>(reader, "Name2"), 50);
            }
            // When Name is empty, a non-empty Name2 moves into Name. If both are empty, "?" is
            // used so Name is never left empty.
            if (string.IsNullOrEmpty(company.Name) && !string.IsNullOrEmpty(company.Name2))
            {
                company.Name = company.Name2;
                company.Name2 = null;
            }
            if (string.IsNullOrEmpty(company.Name)) company.Name = "?";
            company.Phone = truncate(getValue<string>(reader, "Phone"), 50);
            company.VatNumber = truncate(getValue<string>(reader, "VatNumber"), 20);
            company.Zip = truncate(getValue<string>(reader, "Zip"), 15);
            var CountryDescription = getValue<string>(reader, "CountryDescription");
            // The country id is read from exactly two digits in angle brackets in
            // CountryDescription. For example, "X <07>" gives 7. A value of "<00>" parses to 0 and
            // is ignored. If no match is found, or no country has that id, CountryId is left
            // unchanged.
            var CountryId_strMatch = System.Text.RegularExpressions.Regex.Match(CountryDescription, @"<(\d{2})>");
            if (CountryId_strMatch.Success)
            {
                var countryId_str = CountryId_strMatch.Groups[1].Value;
                int countryId = 0;
                if (int.TryParse(countryId_str, out countryId))
                {
                    if (countryId > 0)
                    {
                        var country = contextMaster.Countries.FirstOrDefault(x => x.CountryId == countryId);
                        if (country != null)
                        {
                            company.CountryId = country.CountryId;
                        }
                    }
                }
            }
            log(indentForLog + company);
        }

        /// <summary>
        /// The next legacy header session is computed once, as the highest existing value plus 1,
        /// and the same value is passed for every unprocessed sale in this run. Each sale that
        /// SendSale reports as processed is stamped and saved at once, so a later failure leaves
        /// earlier sales marked. Failed sales keep a null Processed and are picked up again on the
        /// next call.
        /// </summary>
        void SendSales()
        {
            //Get the next header session in V6.
            var HeaderSession = GetScalarOnV6<double>("select max(HeaderSession) from TransactionHeaders", null) + 1;
            var salesTrans = contextLocal.SalesTransactions.Include(nameof(Data.SalesTransaction.SalesTransactionDetails))
                    .Where(st => st.Processed == null).ToList();
            //loop each and send sale
            foreach (var aSale in salesTrans)
            {
                bool processed = SendSale(aSale, HeaderSession);
                if (processed)
                {
                    aSale.Processed = DateTime.Now;
                    contextLocal.SaveChanges();
                }
            }
        }

    }
}
