/*
 * Builds one query against an OdooContext by keeping its settings in mutable fields. Select,
 * Where, Take, Skip and OrderBy each overwrite one setting and return the same instance, so calls
 * chain. Nothing is sent until ToArray, ToList or FirstOrDefault runs; these pass the stored
 * settings to GetEntities as fields, offset, limit, order and predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DraviNix.BL
{
    public class OdooLinq<T>
    {
        private OdooContext odooContext;

        private string[] fields = null;

        private Expression<Func<T, bool>> filterExpression = null;

        private int? take = null;

        private int? skip = null;

        private string orderBy = null;

        public OdooLinq(OdooContext odooContext)
        {
            this.odooContext = odooContext;
        }

        public OdooLinq<T> Select(string[] Fields)
        {
            this.fields = Fields;
            return this;
        }

        /// <summary>
        /// A second Where replaces the first predicate rather than combining with it; to combine
        /// conditions, join them with &amp;&amp; inside one predicate.
        /// </summary>
        public OdooLinq<T> Where(Expression<Func<T, bool>> FilterExpression = null)
        {
            this.filterExpression = FilterExpression;
            return this;
        }

        public T FirstOrDefault(Expression<Func<T, bool>> FilterExpression = null) 
        {
            this.filterExpression = FilterExpression;
            // Sends a limit of 1 and ignores any Take value, while the skip and order settings
            // still apply.
            return odooContext.GetEntities<T>(fields, null, skip, 1, orderBy, filterExpression).FirstOrDefault();
        }

        public OdooLinq<T> Take(int Count)
        {
            this.take = Count;
            return this;
        }

        public OdooLinq<T> Skip(int Count)
        {
            this.skip = Count;
            return this;
        }

        /// <summary>
        /// Order on field
        /// </summary>
        /// <param name="Field"></param>
        /// <returns></returns>
        public OdooLinq<T> OrderBy(string Field)
        {
            // The string is passed unchanged as the order argument.
            this.orderBy = Field;
            return this;
        }

        public T[] ToArray()
        {
            return odooContext.GetEntities<T>(fields, null, skip, take, orderBy, filterExpression);
        }

        public List<T> ToList()
        {
            return ToArray().ToList();
        }
    }
}
