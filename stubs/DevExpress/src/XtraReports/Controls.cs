// Stand-in for DevExpress XtraReports (not served by any registry): the bands and controls a report
// designer file builds. They hold their settings; the stand-in renderer prints the labels and
// tables of the bands (see XtraReport.Render).
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraReports.UI
{
    public class XRControl : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public BorderSide Borders { get; set; }
        public PointFloat LocationFloat { get; set; }
        public SizeF SizeF { get; set; }
        public bool Multiline { get; set; }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public string TextFormatString { get; set; }
        public StylePriority StylePriority { get; } = new StylePriority();
        public XRControlScripts Scripts { get; } = new XRControlScripts();
        public List<ExpressionBinding> ExpressionBindings { get; } = new List<ExpressionBinding>();
        public List<XRControl> Controls { get; } = new List<XRControl>();
    }

    public class StylePriority
    {
        public bool UseFont { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
        public bool UseBackColor { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UsePadding { get; set; } = true;
        public bool UseForeColor { get; set; } = true;
    }

    public class XRControlScripts
    {
        public string OnBeforePrint { get; set; }
    }

    public class ExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName;
            PropertyName = propertyName;
            Expression = expression;
        }

        /// <summary>
        /// These three properties are internal in this stub; the library's ExpressionBinding
        /// exposes them as public.
        /// </summary>
        internal string EventName { get; }
        internal string PropertyName { get; }
        internal string Expression { get; }
    }

    public class Band : XRControl
    {
        public float HeightF { get; set; }
    }

    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class DetailBand : Band { }
    public class ReportHeaderBand : Band { }
    public class ReportFooterBand : Band { }

    public class DetailReportBand : Band
    {
        public string DataMember { get; set; }
        public List<Band> Bands { get; } = new List<Band>();
    }

    public class XRLabel : XRControl
    {
        public XRSummary Summary { get; set; }
    }

    public class XRTableCell : XRLabel
    {
        public double Weight { get; set; }
    }

    public class XRTableRow : XRControl
    {
        public List<XRTableCell> Cells { get; } = new List<XRTableCell>();
        public double Weight { get; set; }
    }

    public class XRTable : XRControl, ISupportInitialize
    {
        public List<XRTableRow> Rows { get; } = new List<XRTableRow>();
        /// <summary>
        /// BeginInit and EndInit are empty in this stub, while the library's XRTable holds back
        /// adjusting its rows and cells until EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class XRLine : XRControl { }

    public class XRPageInfo : XRControl
    {
        public PageInfo PageInfo { get; set; }
    }

    public enum SummaryRunning { Report = 1 }

    public class XRSummary
    {
        public SummaryRunning Running { get; set; }
    }
}

namespace DevExpress.XtraReports.Expressions
{
    public class BasicExpressionBinding
    {
        public BasicExpressionBinding(string propertyName, string expression)
        {
            PropertyName = propertyName;
            Expression = expression;
        }

        /// <summary>
        /// Internal here, though public on the library's BasicExpressionBinding.
        /// </summary>
        internal string PropertyName { get; }
        internal string Expression { get; }
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public System.Type Type { get; set; } = typeof(string);
        public string ValueInfo { get; set; }
        public object Value { get; set; }
        public List<Expressions.BasicExpressionBinding> ExpressionBindings { get; } = new List<Expressions.BasicExpressionBinding>();
    }
}
