/*
 * Subclasses the DevExpress memo editor without adding or changing any member.
 */
namespace DraviNix.Winforms.User_Controls
{
    public class MemoEdit : DevExpress.XtraEditors.MemoEdit
    {
    }
}
