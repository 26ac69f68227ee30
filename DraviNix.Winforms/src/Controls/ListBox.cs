/*
 * Derives from the DevExpress list box control without adding any member.
 */
namespace DraviNix.Winforms.Controls
{
    public class ListBox : DevExpress.XtraEditors.ListBoxControl
    {
    }
}
