/*
 * Generic wrapper holding an items array of element type T.
 */
namespace DraviNix.BL.Blox.Models
{
    public class CompanyItems<T>
    {
        public T[] items { get; set; }
    }
}
