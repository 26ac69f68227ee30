// Stand-in for DevExpress Utils (not served by any registry): appearance and display format
// settings of editors, labels and grid columns.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum FormatType { Numeric = 1, DateTime, Custom }

    public enum HorzAlignment { Center = 1, Far }

    public enum VertAlignment { Center = 1, Top }

    public enum DefaultBoolean { True = 1, False }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }

        /// <summary>
        /// A string with a placeholder such as "{0:0.##}" is used as a composite format, any other
        /// as the value's own format ("n2", "dd-MM-yyyy").
        /// </summary>
        internal string Format(object value)
        {
            if (value == null) return "";
            if (string.IsNullOrEmpty(FormatString) || FormatType == 0) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (FormatString.Contains("{")) return string.Format(CultureInfo.CurrentCulture, FormatString, value);
            return value is IFormattable f ? f.ToString(FormatString, CultureInfo.CurrentCulture) : value.ToString();
        }
    }

    public class AppearanceObject
    {
        Font font;
        Color foreColor;
        internal event Action Changed;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        /// <summary>
        /// Setting Font or ForeColor leaves Options as they are, so the editors and labels here
        /// apply a font only when UseFont is also set. DevExpress turns on the matching Use option
        /// when the property is assigned.
        /// </summary>
        public Font Font { get => font; set { font = value; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; OnChanged(); } }
        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }

        internal void OnChanged() => Changed?.Invoke();

        /// <summary>
        /// The WinForms alignment for the text options, or null when they are left at default.
        /// </summary>
        internal ContentAlignment? Alignment
        {
            get
            {
                if (TextOptions.HAlignment == 0 && TextOptions.VAlignment == 0) return null;
                int column = TextOptions.HAlignment == HorzAlignment.Center ? 1 : TextOptions.HAlignment == HorzAlignment.Far ? 2 : 0;
                int row = TextOptions.VAlignment == VertAlignment.Top ? 0 : 1;
                return (ContentAlignment)(1 << (row * 4 + column));
            }
        }
    }

    public class AppearanceOptions
    {
        readonly AppearanceObject owner;
        bool useFont, useTextOptions;
        internal AppearanceOptions(AppearanceObject owner) { this.owner = owner; }
        public bool UseFont { get => useFont; set { useFont = value; owner.OnChanged(); } }
        public bool UseTextOptions { get => useTextOptions; set { useTextOptions = value; owner.OnChanged(); } }
    }

    public class TextOptions
    {
        readonly AppearanceObject owner;
        HorzAlignment hAlignment;
        VertAlignment vAlignment;
        internal TextOptions(AppearanceObject owner) { this.owner = owner; }
        public HorzAlignment HAlignment { get => hAlignment; set { hAlignment = value; owner.OnChanged(); } }
        public VertAlignment VAlignment { get => vAlignment; set { vAlignment = value; owner.OnChanged(); } }
    }

    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
