/*
 * Derives from the DevExpress tab control, with no members of its own.
 */
namespace DraviNix.Winforms.Controls
{
    public class TabControl : DevExpress.XtraTab.XtraTabControl
    {
    }
}
