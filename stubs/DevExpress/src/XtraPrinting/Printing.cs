// Stand-in for DevExpress XtraPrinting (not served by any registry): the layout values report
// controls are given, and the print preview, a plain form showing the document's text.
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    public struct PaddingInfo
    {
        public PaddingInfo(int left, int right, int top, int bottom, float dpi)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }

    public enum TextAlignment { TopCenter = 1, TopRight, MiddleLeft, MiddleRight }

    [Flags]
    public enum BorderSide { Top = 2, Bottom = 8 }

    public enum PageInfo { DateTime = 1 }
}

namespace DevExpress.XtraPrinting.Preview
{
    public class PrintPreviewRibbonFormExBase : XtraForm
    {
        readonly Func<List<string>> document;
        readonly TextBox text = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, BackColor = SystemColors.Window };

        /// <summary>
        /// The document's lines are made when the form loads, so they show the data as it is then.
        /// </summary>
        internal PrintPreviewRibbonFormExBase(string title, Func<List<string>> document)
        {
            this.document = document;
            Text = title;
            Size = new Size(800, 900);
            StartPosition = FormStartPosition.CenterScreen;
            text.Font = new Font(FontFamily.GenericMonospace, 9F);
            Controls.Add(text);
        }

        /// <summary>
        /// Whether the window's size and place are kept for next time; this form keeps none.
        /// </summary>
        public bool SaveState { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            text.Lines = document().ToArray();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            text.Select(0, 0);
        }
    }
}

namespace DevExpress.XtraPrinting.BarCode
{
    // Only imported (005 Utility.cs); nothing from it is used.
    internal static class BarCodeNamespace
    {
    }
}
