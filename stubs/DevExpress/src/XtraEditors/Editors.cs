// Stand-in for DevExpress XtraEditors (not served by any registry): the data editors. Each has an
// EditValue to bind to, raising EditValueChanged, and a Properties object with its settings.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Shared by editors that derive from different WinForms controls, hence an interface.
    /// </summary>
    public interface BaseEdit
    {
        RepositoryItem Properties { get; }
    }

    /// <summary>
    /// Shows EditValue through DisplayFormat, or EditFormat while focused; typed text becomes the
    /// new EditValue.
    /// </summary>
    public class TextEdit : TextBox, BaseEdit
    {
        object editValue;
        bool showing;

        public TextEdit()
        {
            Properties = CreateProperties();
            Properties.Changed += ApplyProperties;
        }

        internal virtual RepositoryItemTextEdit CreateProperties() => new RepositoryItemTextEdit();

        public RepositoryItemTextEdit Properties { get; }
        RepositoryItem BaseEdit.Properties => Properties;

        /// <summary>
        /// The style controller is only stored here. DevExpress editors take their appearance from
        /// the assigned style controller.
        /// </summary>
        public Control StyleController { get; set; }

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                ShowValue();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal virtual Utils.FormatInfo ActiveFormat => Focused ? Properties.EditFormat : Properties.DisplayFormat;

        internal virtual object ParseText(string text) => text;

        void ShowValue()
        {
            showing = true;
            Text = ActiveFormat.Format(editValue);
            showing = false;
        }

        internal virtual void ApplyProperties()
        {
            var alignment = Properties.Appearance.TextOptions.HAlignment;
            if (alignment != 0) TextAlign = alignment == Utils.HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Center;
            if (Properties.Appearance.Options.UseFont && Properties.Appearance.Font != null) Font = Properties.Appearance.Font;
            ShowValue();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (showing) return;
            editValue = ParseText(Text);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            ShowValue();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            ShowValue();
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
        }

        internal override RepositoryItemTextEdit CreateProperties() => new RepositoryItemMemoEdit();
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            AcceptsTab = Properties.AcceptsTab;
        }
    }

    /// <summary>
    /// EditValue is a decimal, or null for empty text; Mask.EditMask is the format when no
    /// display format is set.
    /// </summary>
    public class SpinEdit : TextEdit
    {
        public SpinEdit()
        {
            TextAlign = HorizontalAlignment.Right;
        }

        internal override RepositoryItemTextEdit CreateProperties() => new RepositoryItemSpinEdit();
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        internal override Utils.FormatInfo ActiveFormat
        {
            get
            {
                var format = base.ActiveFormat;
                if (format.FormatType != 0 || string.IsNullOrEmpty(Properties.Mask.EditMask)) return format;
                return new Utils.FormatInfo { FormatString = Properties.Mask.EditMask, FormatType = Utils.FormatType.Numeric };
            }
        }

        internal override object ParseText(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            // Text that is not a number becomes the EditValue as a string here, while the
            // DevExpress spin editor keeps its value numeric.
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal d) ? (object)d : text;
        }
    }

    public class CheckEdit : CheckBox, BaseEdit
    {
        public CheckEdit()
        {
            Properties.Changed += () => Text = Properties.Caption;
        }

        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
        RepositoryItem BaseEdit.Properties => Properties;

        public Control StyleController { get; set; }

        public event EventHandler EditValueChanged;

        /// <summary>
        /// Null and anything but true show unchecked.
        /// </summary>
        public object EditValue
        {
            get => Checked;
            set => Checked = value is bool b && b;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A drop-down list of Properties.DataSource; EditValue is the selected item. With a Close
    /// button in Properties.Buttons, the Delete key presses it.
    /// </summary>
    public class LookUpEdit : ComboBox, BaseEdit
    {
        bool refreshing;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties.Changed += Bind;
        }

        public RepositoryItemLookUpEdit Properties { get; } = new RepositoryItemLookUpEdit();
        RepositoryItem BaseEdit.Properties => Properties;

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get => SelectedItem;
            set
            {
                if (value == null) SelectedIndex = -1;
                else SelectedItem = value;
            }
        }

        void Bind()
        {
            if (DataSource == Properties.DataSource) return;
            var selected = SelectedItem;
            refreshing = true;
            try { DataSource = Properties.DataSource; }
            finally { refreshing = false; }
            EditValue = selected;
        }

        /// <summary>
        /// Rebinds the list, so items added to the data source since show up.
        /// </summary>
        public override void Refresh()
        {
            if (refreshing) return;
            refreshing = true;
            try
            {
                var selected = SelectedItem;
                if (DataSource != null && BindingContext?[DataSource] is CurrencyManager manager) manager.Refresh();
                EditValue = selected;
                base.Refresh();
            }
            finally { refreshing = false; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete && Properties.Buttons.Any(b => b.Kind == ButtonPredefines.Close))
                Properties.OnButtonClick();
        }
    }

    public class PictureEdit : PictureBox, BaseEdit
    {
        public PictureEdit()
        {
            // Only TopLeft is told apart: every other PictureAlignment shows the image centered.
            // DevExpress places it at the corner or edge that the alignment names.
            Properties.Changed += () => SizeMode = Properties.PictureAlignment == System.Drawing.ContentAlignment.TopLeft ? PictureBoxSizeMode.Normal : PictureBoxSizeMode.CenterImage;
            Properties.OnChanged();
        }

        public RepositoryItemPictureEdit Properties { get; } = new RepositoryItemPictureEdit();
        RepositoryItem BaseEdit.Properties => Properties;
    }
}
