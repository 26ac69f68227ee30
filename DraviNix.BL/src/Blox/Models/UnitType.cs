/*
 * Unit type entry shaped like ArticleNature, except that Icon and CustomTypeInstances are strings
 * here rather than object.
 */
namespace DraviNix.BL.Blox.Models
{
    public class UnitType 
    {
        public bool Fixed { get; set; }
        public int Order { get; set; }
        public string Icon { get; set; }
        public bool IsDefault { get; set; }
        public string CustomTypeInstances { get; set; }
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
