/*
 * Article nature entry: an Id and Value pair with ordering, default and fixed flags, and untyped
 * Icon and CustomTypeInstances.
 */
namespace DraviNix.BL.Blox.Models
{
    public class ArticleNature 
    {
        public bool Fixed { get; set; }
        public int Order { get; set; }
        public object Icon { get; set; }
        public bool IsDefault { get; set; }
        public object CustomTypeInstances { get; set; }
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
