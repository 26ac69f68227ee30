/*
 * Key, type tag and untyped value, held in a Property's Fields list.
 */
using System;

namespace DraviNix.BL.Blox.Models
{
    public class Field
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
    }
}
