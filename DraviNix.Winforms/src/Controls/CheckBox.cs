/*
 * Derives from the DevExpress check editor with no members of its own.
 */
namespace DraviNix.Winforms.Controls
{
    public class CheckBox : DevExpress.XtraEditors.CheckEdit
    {
    }
}
