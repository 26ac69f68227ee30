/*
 * Keeps an in-memory list of entities of type T loaded from DraviNixContext, reloading it when
 * nothing is loaded yet or the expiry time has passed. A load either builds a no-tracking query
 * from the optional include paths and where predicate, or runs the raw SQL query when one is
 * given. Each load moves the expiry TimeoutInMinutes ahead and raises Updated, and Reset forces
 * the next read to reload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Reflection;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    public class CachedEntity<T> where T : class
    {
        List<T> _entities;
        string[] _includes;
        string _sqlQuery;
        Expression<Func<T, bool>> _wherePredicate;
        public int TimeoutInMinutes { get; set; } = 60;
        /// <summary>
        /// MinValue makes the first read of Entities load data, and Reset sets it back to force the
        /// same.
        /// </summary>
        DateTime datetimeToRenew = DateTime.MinValue;
        public CachedEntity() { }
        public CachedEntity(string[] Includes = null, Expression<Func<T,bool>> wherePredicate = null,string SqlQuery = null )
        {
            _includes = Includes;
            _wherePredicate = wherePredicate;
            _sqlQuery = SqlQuery;
        }

        public List<T> Entities
        {
            get
            {
                // Reloading happens lazily on read; Reset leaves _entities in place, so IsLoaded
                // stays true until the next read replaces the list.
                if (_entities == null || datetimeToRenew < DateTime.Now)
                {
                    using (var c = new DraviNixContext())
                    {
                        c.Database.Log = t => Debug.WriteLine(t);
                        if (string.IsNullOrEmpty(_sqlQuery) )
                        {
                            IQueryable<T> dbSet = c.Set<T>().AsNoTracking(); // disable change tracking

                            if (_includes != null)
                            {
                                foreach (var item in _includes)
                                {
                                    dbSet = dbSet.Include(item); // add includes to the result
                                }
                            }

                            if (_wherePredicate != null)
                            {
                                dbSet = dbSet.Where(_wherePredicate); // add any where predicates
                            }

                            _entities = dbSet.ToList(); // get the list
                        }
                        else
                        {
                            // A raw SQL query ignores _includes and _wherePredicate entirely.
                            _entities = c.Database.SqlQuery<T>(_sqlQuery).ToList();
                        }

                    }
                    // With the default of 60, a load at 10:00 is reused until 11:00.
                    datetimeToRenew = DateTime.Now.AddMinutes(TimeoutInMinutes);
                    Updated?.Invoke(this, null);
                }

                return _entities;
            }
        }

        public bool IsLoaded { get { return _entities != null; } }
        public List<T> ActiveEntities
        {
            get
            {
                var deleteCOIDProperty = typeof(T).GetProperty("DeleteCOID");
                // Reading Entities here may itself trigger a reload; T needs an int DeleteCOID
                // property, and a new filtered list is built on every call.
                return Entities.Where(x => (int)deleteCOIDProperty.GetValue(x) == (int)DeleteStates.Active).ToList();
            }
        }

        public void Reset()
        {
            datetimeToRenew = DateTime.MinValue;
            // Updated fires here although no data is reloaded until Entities is next read.
            Updated?.Invoke(this, null);
        }

        public event EventHandler Updated;
    }
}
