/*
 * Recursive key and type node: each Property owns a list of Fields and may nest further Properties
 * to any depth.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.BL.Blox.Models
{
    public class Property
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public List<Field> Fields { get; set; }
        public List<Property> Properties { get; set; }
    }
}
