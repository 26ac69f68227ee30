using System;

namespace Odoo.Data
{
    /// <summary>
    /// The Odoo model (e.g. res.partner) that a class maps to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OdooModelAttribute : Attribute
    {
        public string Name { get; set; }

        public OdooModelAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Called before an entity is written to Odoo.
    /// </summary>
    public interface IBeforeSave
    {
        void BeforeSave();
    }
}
