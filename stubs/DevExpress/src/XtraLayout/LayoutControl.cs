// Stand-in for DevExpress XtraLayout (not served by any registry): the layout control is a panel
// whose controls keep the places the designer gave them; it draws each item's caption left of its
// control and a titled frame around each group.
using DevExpress.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class LayoutControl : Panel, ISupportInitialize
    {
        LayoutControlGroup root;

        public LayoutControl()
        {
            AutoScroll = true;
            DoubleBuffered = true;
        }

        public LayoutControlGroup Root
        {
            get => root;
            set { root = value; Invalidate(); }
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();

        /// <summary>
        /// Unlike the library's LayoutControl, which sizes and places every item's control from the
        /// layout tree, this stub's EndInit only resumes WinForms layout and repaints.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (root != null) Paint(e.Graphics, root);
        }

        /// <summary>
        /// Returns the area the item covers, empty when it holds no control.
        /// </summary>
        Rectangle Paint(Graphics g, BaseLayoutItem item)
        {
            if (item is LayoutControlItem controlItem)
            {
                var control = controlItem.Control;
                if (control == null || control.Parent != this) return Rectangle.Empty;
                var bounds = control.Bounds;
                if (!controlItem.TextVisible || string.IsNullOrEmpty(controlItem.Text)) return bounds;
                int width = controlItem.TextSize.Width > 0 ? controlItem.TextSize.Width : TextRenderer.MeasureText(controlItem.Text, Font).Width;
                var caption = new Rectangle(bounds.Left - width - 6, bounds.Top, width + 4, bounds.Height);
                TextRenderer.DrawText(g, controlItem.Text, Font, caption, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                return Rectangle.Union(bounds, caption);
            }
            var group = (LayoutControlGroup)item;
            var area = Rectangle.Empty;
            foreach (var child in group.Items)
            {
                var childArea = Paint(g, child);
                if (!childArea.IsEmpty) area = area.IsEmpty ? childArea : Rectangle.Union(area, childArea);
            }
            if (area.IsEmpty || !group.GroupBordersVisible) return area;
            area.Inflate(8, 8);
            area.Y -= 8;
            area.Height += 8;
            ControlPaint.DrawBorder(g, area, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (group.TextVisible && !string.IsNullOrEmpty(group.Text))
                using (var bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(g, group.Text, bold, new Point(area.Left + 6, area.Top + 2), ForeColor);
            return area;
        }
    }

    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool TextVisible { get; set; } = true;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public Size TextSize { get; set; }
    }
}
