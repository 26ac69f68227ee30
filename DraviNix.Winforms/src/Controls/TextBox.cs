/*
 * Derives from the DevExpress text editor, adding and changing no member.
 */
namespace DraviNix.Winforms.Controls
{
    public class TextBox : DevExpress.XtraEditors.TextEdit
    {
    }
}
