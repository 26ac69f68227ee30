/*
 * Derives from the DevExpress grid control without adding or changing any member.
 */
namespace DraviNix.Winforms.Controls
{
    public class BaseGridControl : DevExpress.XtraGrid.GridControl
    {
    }
}
