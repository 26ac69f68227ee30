/*
 * Derives from the DevExpress picture editor of the same name, adding nothing.
 */
namespace DraviNix.Winforms.Controls
{
    public class PictureEdit : DevExpress.XtraEditors.PictureEdit
    {
    }
}
