/*
 * Lazily loads all rows of T through DraviNixMasterContext, with optional include paths and an
 * optional filter, and keeps them for 60 minutes. Reading Entities reloads when nothing is loaded
 * yet or the time is up, and raises Updated after each reload. ActiveEntities filters the cached
 * rows by reflection on DeleteCOID. Reset expires the timer without clearing the list, so the next
 * read reloads.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Collections.Concurrent;
using System.Reflection;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace DraviNix.MasterData
{
    public class CachedEntity<T> where T : class
    {
        private List<T> _entities = null;
        private string[] _includes = null;
        private Expression<Func<T, bool>> _wherePredicate = null;
        /// <summary>
        /// MinValue makes the first read load the rows.
        /// </summary>
        private DateTime datetimeToRenew = DateTime.MinValue;
        public event EventHandler Updated;

        public CachedEntity()
        {
        }

        public CachedEntity(string[] Includes, Expression<Func<T,bool>> wherePredicate=null)
        {
            this._includes = Includes;
            this._wherePredicate = wherePredicate;
        }

        public List<T> Entities
        {
            get
            {
                if (this._entities == null || datetimeToRenew < DateTime.Now)
                {
                    using (var context = new DraviNixMasterContext())
                    {
                        // Sends the generated SQL to debug output.
                        context.Database.Log = s => Debug.WriteLine(s);
                        IQueryable<T> q = context.Set<T>().AsQueryable();
                        if (_includes != null)
                        {
                            foreach (var include in _includes)
                                q = q.Include(include);
                        }

                        if (_wherePredicate != null)
                            q = q.Where(_wherePredicate);

                        // Materialises the rows before the context is disposed, so later reads
                        // query no database.
                        this._entities = q.ToList<T>();
                    }
                    this.datetimeToRenew = DateTime.Now.AddMinutes(60);
                    // Raised with null event args.
                    this.Updated?.Invoke(this, null);
                }
                return this._entities;
            }
        }
        public List<T> ActiveEntities
        {
           get
            {
                // Expects T to have an int DeleteCOID property.
                var deleteCOIDProperty = typeof(T).GetProperty("DeleteCOID");
                // Builds a new list on each call, and goes through Entities, which may reload
                // first.
                return Entities.Where(x => (int)deleteCOIDProperty.GetValue(x) == (int)DeleteStates.Active).ToList<T>();
            }
        }



        public void Reset()
        {
            this.datetimeToRenew = DateTime.MinValue;
            // Updated is raised now, before any reload takes place.
            this.Updated?.Invoke(this, null);
        }

    }
}
