namespace DraviNix.Data {
    /// <summary>
    ///   Een sterk getypeerde resource-klasse voor het opzoeken van gelokaliseerde tekenreeksen, enz.
    /// </summary>
    // Deze klasse is automatisch gegenereerd door de klasse StronglyTypedResourceBuilder
    // met behulp van een hulpprogramma zoals ResGen of Visual Studio.
    // Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bronbestand
    // en voert u ResGen opnieuw uit met de optie /str, of herbouwt u het VS-project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen instantie van ResourceManager, die door deze klasse wordt gebruikt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DraviNix.Data.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overschrijft de CurrentUICulture-eigenschap van de huidige thread voor alle
        ///   resource-zoekbewerkingen met behulp van deze sterk getypeerde resource-klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Zoekt een lokalized string die lijkt op SELECT p.ProductId, p.ProductCode, p.Description, p.Price, v.VatCode,
        ///       c.Description AS CategoryDescription, f.Description AS FamilyDescription, d.Description AS DepartmentDescription,
        ///       p.Attribute1, p.Attribute2, p.Attribute3, p.Attribute4, p.Attribute5, p.AttributesJSON,
        ///       s.CommercialStockQuantity, s.PhysicalStockQuantity
        ///FROM Products p
        ///LEFT JOIN Vats v ON v.VatId = p.VatId
        ///LEFT JOIN ProductCategories c ON c.ProductCategoryId = p.ProductCategoryId
        ///LEFT JOIN ProductFamilies f ON f.ProductFamilyId = p.ProductFamilyId
        ///LEFT JOIN ProductDepartments d ON d.ProductDepartmentId = p.ProductDepartmentId
        ///LEFT JOIN (SELECT ProductId, SUM(CommercialStockQuantity) AS CommercialStockQuantity, SUM(PhysicalStockQuantity) AS PhysicalStockQuantity
        ///           FROM ProductStocks GROUP BY ProductId) s ON s.ProductId = p.ProductId
        ///WHERE p.DeleteCOID = 2001.
        /// </summary>
        public static string productSearchQuery {
            get {
                return ResourceManager.GetString("productSearchQuery", resourceCulture);
            }
        }
    }
}
