// Stand-in for DevExpress Utils (not served by any registry): the stack panel, a flow layout panel
// placing its controls side by side.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public class StackPanel : FlowLayoutPanel, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }
}
