// Stand-in for DevExpress XtraEditors (not served by any registry): editor buttons and their events.
namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo = 1, Close }

    public enum CameraMenuItemVisibility { Auto = 1 }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : System.EventArgs
    {
    }
}
