// Stand-in for DevExpress XtraEditors (not served by any registry): the Properties object of each
// editor. An editor listens to Changed and applies the settings to its WinForms base control.
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        internal event Action Changed;

        public RepositoryItem()
        {
            Appearance.Changed += OnChanged;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// AppearanceDisabled has no listener here, so its changes raise no Changed and no editor
        /// uses it. DevExpress editors apply it while disabled.
        /// </summary>
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        internal void OnChanged() => Changed?.Invoke();

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() => OnChanged();
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        bool acceptsTab;
        public bool AcceptsTab { get => acceptsTab; set { acceptsTab = value; OnChanged(); } }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        public event ButtonPressedEventHandler ButtonClick;

        internal void OnButtonClick() => ButtonClick?.Invoke(this, new ButtonPressedEventArgs());
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource;
        public object DataSource { get => dataSource; set { dataSource = value; OnChanged(); } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption;
        public string Caption { get => caption; set { caption = value; OnChanged(); } }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        ContentAlignment pictureAlignment = ContentAlignment.MiddleCenter;
        public ContentAlignment PictureAlignment { get => pictureAlignment; set { pictureAlignment = value; OnChanged(); } }
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
    }
}
