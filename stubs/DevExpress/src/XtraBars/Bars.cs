// Stand-in for DevExpress XtraBars (not served by any registry): toolbar items, as tool strip
// buttons raising ItemClick when clicked.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always = 1, Never }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarItem : ToolStripButton
    {
        public event ItemClickEventHandler ItemClick;

        public string Caption { get => Text; set => Text = value; }
        public string Hint { get => ToolTipText; set => ToolTipText = value; }

        public BarItemVisibility Visibility
        {
            get => Available ? BarItemVisibility.Always : BarItemVisibility.Never;
            set => Available = value == BarItemVisibility.Always;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// Checked toggles on each click.
    /// </summary>
    public class BarToggleSwitchItem : BarItem
    {
        public BarToggleSwitchItem() { CheckOnClick = true; }
    }
}
