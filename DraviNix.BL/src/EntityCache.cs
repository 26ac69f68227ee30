/*
 * Keeps process-wide in-memory lists of products, companies, custom attributes and codes and hands
 * them to DevExpress LookUpEdit controls as data sources. Initialize starts async queries for
 * products and companies, and their properties block on those tasks at first read, so Initialize
 * must run first; custom attributes and codes are queried synchronously at first read. The
 * UpdateCache overloads replace a matching entity by id or append it, then refresh each control
 * registered through the Bind methods.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace DraviNix.BL
{
    public class EntityCache
    {
        private static EntityCacheHelper<Product> EntityCacheHelperForProduct;
        static Task<List<Company>> loadCompaniesTask;
        static Task<List<Product>> loadProductsTask;

        /// <summary>
        /// Both queries are started before either is awaited, so they run concurrently; the awaits
        /// only log each count when its load finishes.
        /// </summary>
        public static async void Initialize()
        {
            Console.WriteLine($"{DateTime.Now:hh:mm:ss:ffff} Started filling the cache");
            loadProducts();
            loadCompanies();
            await loadProductsTask.ContinueWith(t => Console.WriteLine($"{DateTime.Now:hh:mm:ss:ffff} {t.Result.Count} products loaded in the cache"));
            await loadCompaniesTask.ContinueWith(t => Console.WriteLine($"{DateTime.Now:hh:mm:ss:ffff} {t.Result.Count} companies loaded in the cache"));
        }




        /// <summary>
        /// Each loader creates its own context because one Entity Framework context cannot run two
        /// async queries at once; only rows whose DeleteCOID is Active are kept.
        /// </summary>
        static void loadCompanies()
        {
            DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext();
            loadCompaniesTask = draviNixMasterContext.Companies.Where(p => p.DeleteCOID == (int)DeleteStates.Active).ToListAsync();
        }
        static void loadProducts()
        {
            DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext();
            loadProductsTask = draviNixMasterContext.Products.Where(p => p.DeleteCOID == (int)DeleteStates.Active).ToListAsync();
        }


        private static List<Product> _products;
        public static List<Product> Products
        {
            get
            {
                // The first read waits for the task started in Initialize and keeps its result;
                // later reads return that same list, including changes made by UpdateCache.
                if (_products == null)
                {
                    if (!loadProductsTask.IsCompleted) loadProductsTask.Wait();
                    _products = loadProductsTask.Result;
                }
                return _products;
            }
        }
        public static void UpdateCache(Product ProductToAddOrUpdate)
        {
            // If Products has not been read yet, _products is null and this does nothing; the
            // later first read takes the task result instead.
            updateCache(ProductToAddOrUpdate, _products, p => p.ProductId == ProductToAddOrUpdate.ProductId, _productLookupEdits);
        }
        private static List<LookUpEdit> _productLookupEdits = new List<LookUpEdit>();
        public static void BindProductsToControl(LookUpEdit control)
        {
            // The control gets the cached list itself and is recorded so UpdateCache can refresh
            // it after the list changes.
            control.Properties.DataSource = Products;
            _productLookupEdits.Add(control);
        }



        private static List<CustomAttribute> _customAttributes;
        public static List<CustomAttribute> CustomAttributes
        {
            get
            {
                if(_customAttributes == null)
                {
                    var draviNixContext = new DraviNixMasterContext();
                    // Include loads each attribute's CustomAttributeValues in the same query, so
                    // the values are present on the cached objects.
                    _customAttributes = draviNixContext.CustomAttributes.Include("CustomAttributeValues").Where(ca=>ca.DeleteCOID == (int)DeleteStates.Active).ToList();
                }
                return _customAttributes;
            }
        }
        public static void UpdateCache(CustomAttribute CustomAttribute)
        {
            // Same replace-or-append as updateCache, written out for this type; nothing happens
            // before the list is first read.
            if (_customAttributes == null) return;
            var index = _customAttributes.FindIndex(ca => ca.CustomAttributeId == CustomAttribute.CustomAttributeId);
            if (index >= 0) _customAttributes[index] = CustomAttribute;
            else _customAttributes.Add(CustomAttribute);
            foreach(var lookupEdit in _customAttributesLookupEdits)
            {
                lookupEdit?.Refresh();
            }
        }
        private static List<LookUpEdit> _customAttributesLookupEdits = new List<LookUpEdit>();
        public static void BindCustomAttributesToControl(LookUpEdit control)
        {
            control.Properties.DataSource = CustomAttributes;
            _customAttributesLookupEdits.Add(control);
        }



        private static List<Company> _companies;
        public static List<Company> Companies {
            get
            {
                if(_companies == null)
                {
                    if (!loadCompaniesTask.IsCompleted) loadCompaniesTask.Wait();
                    _companies = loadCompaniesTask.Result;
                }
                return _companies;
            }
        }
        public static void ResetCacheCompanies()
        {
            // The next read of Companies takes loadCompaniesTask.Result again, the list the task
            // produced after Initialize.
            _companies = null;
        }
        public static void UpdateCache(Company CompanyToAddOrUpdate)
        {
            updateCache(CompanyToAddOrUpdate, _companies, c => c.CompanyId == CompanyToAddOrUpdate.CompanyId, _companyLookupEdits);
        }
        private static List<LookUpEdit> _companyLookupEdits = new List<LookUpEdit>();
        public static void BindCompaniesToControl(LookUpEdit control)
        {
            control.Properties.DataSource = Companies;
            _companyLookupEdits.Add(control);
        }





        
        private static List<Code> _codes;
        public static List<Code> Codes {
            get
            {
                if (_codes == null)
                {
                    using (DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext())
                    {
                        // Read once with a context disposed right after; unlike the other lists,
                        // no DeleteCOID filter is applied.
                        _codes = draviNixMasterContext.Codes.ToList();
                    }
                }
                return _codes;
            }
        }


        /// <summary>
        /// Replaces the first element matched by matchEntity, or appends Entity when none matches,
        /// then refreshes bound controls. Example: updating company 7 overwrites the entry with
        /// CompanyId 7 in place; a new company 12 goes to the end.
        /// </summary>
        private static void updateCache<T>(T Entity, List<T> cache, Predicate<T> matchEntity, List<LookUpEdit> lookupEditsToRefresh)
        {
            if (cache == null) return;
            var index = cache.FindIndex(e => matchEntity(e));
            if (index >= 0) cache[index] = Entity;
            else cache.Add(Entity);
            foreach (var lookupEdit in lookupEditsToRefresh)
            {
                lookupEdit?.Refresh();
            }
        }
    }
    /// <summary>
    /// Generic form of the same cache: the caller sets LoadEntitiesTask before Entities is read,
    /// and FindEntityPredicate picks the element UpdateCache replaces.
    /// </summary>
    class EntityCacheHelper<T>
    {
        private List<T> _cachedEntities;
        private List<LookUpEdit> _EntitiesLookupEdits = new List<LookUpEdit>();
        public Task<List<T>> LoadEntitiesTask { get; set; }
        public Predicate<T> FindEntityPredicate { get; set; }

        public List<T> Entities
        {
            get
            {
                if (_cachedEntities == null)
                {
                    if (!LoadEntitiesTask.IsCompleted) LoadEntitiesTask.Wait();
                    _cachedEntities = LoadEntitiesTask.Result;
                }
                return _cachedEntities;
            }
        }
        public void UpdateCache(T EntityToAddOrUpdate)
        {
            if (_cachedEntities == null) return;
            var index = _cachedEntities.FindIndex(e => FindEntityPredicate(e));
            if (index >= 0) _cachedEntities[index] = EntityToAddOrUpdate;
            else _cachedEntities.Add(EntityToAddOrUpdate);
            foreach (var lookupEdit in _EntitiesLookupEdits)
            {
                lookupEdit?.Refresh();
            }
        }
        public void BindEntitiesToControl(LookUpEdit control)
        {
            control.Properties.DataSource = Entities;
            _EntitiesLookupEdits.Add(control);
        }
    }
}
