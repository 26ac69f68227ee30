/*
 * Derives from the DevExpress simple button, adding no member and changing no behaviour.
 */
namespace DraviNix.Winforms.Controls
{
    public class Button : DevExpress.XtraEditors.SimpleButton
    {
    }
}
