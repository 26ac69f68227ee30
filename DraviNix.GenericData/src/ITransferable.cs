/*
 * Declares an interface with no members, so implementing it only marks a type.
 */
namespace DraviNix.GenericData
{
    public interface ITransferable
    {
    }
}
