/*
 * Attribute attaching one RoleCategories value to a member, as done on
 * ApplicationMenuActions.LoadCodes.
 */
using System;
using System.ComponentModel;

namespace DraviNix.GenericData
{
    public class RoleCategory : Attribute
    {
        public RoleCategory(RoleCategories Category)
        {
            this.Category = Category;
        }

        public RoleCategories Category { get; set; }
    }
}
