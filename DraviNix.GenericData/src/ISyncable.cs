/*
 * Marks an entity that carries a byte-array row version.
 */
namespace DraviNix.GenericData
{
    public interface ISyncable
    {
        byte[] RowVersion { get; set; }
    }
}
