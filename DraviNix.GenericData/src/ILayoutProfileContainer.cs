/*
 * Describes a layout grid through its grid size and margin values.
 */
namespace DraviNix.GenericData
{
    public interface ILayoutProfileContainer
    {
        int GridSize { get; set; }
        int GridMargin { get; set; }
    }
}
