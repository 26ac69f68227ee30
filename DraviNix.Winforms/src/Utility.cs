/*
 * Shared WinForms helpers. One class turns an enum into number and name pairs, and another applies
 * a numeric mask and alignment to a text box, grid column or grid summary item, picked by exact
 * runtime type. FormManager finds, creates and focuses forms through Application.OpenForms. Once a
 * static ParentForm that is an MDI container has been set, new forms become its MDI children.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraPrinting.BarCode;
using DraviNix.Winforms.Forms;
using DraviNix.Winforms.Controls;
using DraviNix.Winforms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DraviNix.Winforms
{
    public class LookupForEnum
    {
        public class EnumItem
        {
            public int Enumerator { get; set; }
            public string Description { get; set; }
        }
        /// <summary>
        /// Makes one item per name, in Enum.GetNames order, pairing the name with its value. For
        /// example, enum { A = 1, B = 5 } gives (1, "A") and (5, "B"). Only int-backed enums pass
        /// the unboxing cast; other underlying types throw.
        /// </summary>
        public static List<EnumItem> ToList(Type T)
        {
            List<EnumItem> lst = new List<EnumItem>();
            var enumName = Enum.GetNames(T);

            foreach (var item in enumName)
            {
                int p = (int)Enum.Parse(T, item);
                var enumItem = new EnumItem
                {
                    Enumerator = p,
                    Description = item,
                };
                lst.Add(enumItem);
            }

            return lst;
        }
    }
    public class Formatting
    {
        public static void ApplyFormat(object c, string Mask, HorzAlignment HorizontalAligment = HorzAlignment.Far)
        {

            if (c == null) return;
            Type t = c.GetType();
            // Matching uses the exact full type name, so subclasses of these types reach default
            // and are left unchanged. A null argument returns before this point.
            switch (t.FullName)
            {
                case "DraviNix.Winforms.Controls.TextBox":
                    var txt = (DraviNix.Winforms.Controls.TextBox)c;
                    // Display and edit formats share one mask, both numeric. For example, the mask
                    // "n2" shows 1234.5 as 1,234.50.
                    txt.Properties.DisplayFormat.FormatString = Mask;
                    txt.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    txt.Properties.EditFormat.FormatString = Mask;
                    txt.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    txt.Properties.Appearance.TextOptions.HAlignment = HorizontalAligment;
                    break;
                case "DevExpress.XtraGrid.Columns.GridColumn":
                    var grdc = (GridColumn)c;
                    grdc.DisplayFormat.FormatString = Mask; ;
                    grdc.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    grdc.AppearanceCell.TextOptions.HAlignment = HorizontalAligment;
                    break;
                case "DevExpress.XtraGrid.GridColumnSummaryItem":
                    var sumitem = (DevExpress.XtraGrid.GridColumnSummaryItem)c;
                    // A summary item takes only the mask; the alignment argument has no effect
                    // here.
                    sumitem.DisplayFormat = Mask; ;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Applies the same mask and alignment to each element in turn. Null elements are skipped
        /// by the single-object overload, but a null array throws.
        /// </summary>
        public static void ApplyFormat(string Mask, HorzAlignment HorizontalAligment, object[] controls)
        {
            foreach (var item in controls)
            {
                ApplyFormat(item, Mask, HorizontalAligment);
            }
        }
        public static void InitializeControl(Control c)
        {
            // Only DevExpress BaseEdit descendants are changed, getting black text when disabled.
            // Any other control is only written to debug output.
            if (c is BaseEdit edit)
                edit.Properties.AppearanceDisabled.ForeColor = Color.Black;
            else
                System.Diagnostics.Debug.WriteLine("Unhandled control " + c.Name + " of type " + c.GetType().FullName + " in EnterFormDetailControler.InitialiseControls");
        }
    }
    public class FormManager
    {
        /// <summary>
        /// Set this (or construct a FormManager with it) before creating windows so that new forms
        /// are hosted as MDI children.
        /// </summary>
        public static DraviNix.Winforms.Forms.BaseForm ParentForm { get; set; }
        /// <summary>
        /// This only sets the static ParentForm, so the most recently constructed instance decides
        /// the MDI parent for every later Create.
        /// </summary>
        public FormManager(DraviNix.Winforms.Forms.BaseForm ParentForm)
        {
            FormManager.ParentForm = ParentForm;
        }        
        public static T Create<T>() where T : Form, new()
        {
            return (T)Create(typeof(T));
        }
        /// <summary>
        /// Unlike Activate(Type), this does not restore a minimized window before focusing.
        /// </summary>
        public static T Activate<T>() where T : Form, new()
        {
            var frm = FindForm<T>();
            if (frm == null)
                frm = Create<T>();
            frm.Focus();
            return frm;
        }
        /// <summary>
        /// Returns the first open form that is a T or derives from it, or null. FindForm(Type)
        /// below accepts only the exact type.
        /// </summary>
        public static T FindForm<T>() where T : Form
        {
            T form;

            form = default;
            foreach (var item in Application.OpenForms)
            {
                if (item is T)
                {
                    form = (T)item;
                    break;
                }
            }
            return form;
        }
        public static Form FindForm(Type t)
        {
            Form form = null;
            foreach (var item in Application.OpenForms)
            {
                if (item.GetType().Equals(t))
                {
                    form = (Form)item;
                    break;
                }
            }
            return form;
        }
        public static Form Create(Type t)
        {
            // The type needs a public parameterless constructor, or Activator.CreateInstance
            // throws.
            var form = (Form)Activator.CreateInstance(t);
            // The caption comes from a DescriptionAttribute, including an inherited one, and falls
            // back to the class name.
            var attr = t.GetCustomAttributes(true).FirstOrDefault(att => att is DescriptionAttribute);
            if (attr != null)
                form.Text = ((DescriptionAttribute)attr).Description;
            else
                form.Text = t.Name;
            // A form is attached only when a parent is set and is an MDI container, since WinForms
            // rejects a non-container MdiParent.
            if (ParentForm != null && ((Form)ParentForm).IsMdiContainer)
                form.MdiParent = ParentForm;
            // The form is shown before it is returned, so callers always get a visible window.
            form.Show();
            return form;
        }
        public static Form Activate(Type t)
        {
            var frm = FindForm(t);
            if (frm == null)
                frm = Create(t);
            // The window is restored first, because focusing a minimized form would leave it
            // minimized.
            if (frm.WindowState == FormWindowState.Minimized)
                frm.WindowState = FormWindowState.Normal;
            frm.Focus();
            return frm;
        }        
        /// <summary>
        /// Returns true as soon as an open form's exact type is not excluded. With ExcludedForms
        /// null, any open form gives true. If only the main form is open and its type is excluded,
        /// the result is false.
        /// </summary>
        public static bool HasOpenForms(Type[] ExcludedForms = null)
        {
            bool b = false;
            foreach (var item in Application.OpenForms)
            {
                if (ExcludedForms != null && ExcludedForms.Contains(item.GetType()))
                    continue;
                b = true;
                break;
            }
            return b;
        }
    }

    /// <summary>
    /// A plain pair of two strings. Inside this namespace an unqualified KeyValuePair means this
    /// class, not the generic System.Collections.Generic type.
    /// </summary>
    public class KeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
