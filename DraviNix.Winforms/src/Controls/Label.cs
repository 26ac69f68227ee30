/*
 * Derives from the DevExpress label control, adding and overriding nothing.
 */
namespace DraviNix.Winforms.Controls
{
    public class Label : DevExpress.XtraEditors.LabelControl
    {
    }
}
