/*
 * Extends the DevExpress lookup editor with an optional clear button. Turning HasClearButton on
 * adds a Close-style button to the editor's buttons and subscribes a click handler that sets
 * EditValue to null. Turning it off removes both again. The _hasClearButton flag keeps the add and
 * remove steps from running twice.
 */
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DraviNix.Winforms.Controls
{
    public class LookUpEdit : DevExpress.XtraEditors.LookUpEdit
    {
        private bool _hasClearButton = false;

        /// <summary>
        /// Holds the single button instance added to Properties.Buttons, so that the same object
        /// can later be passed to Remove.
        /// </summary>
        EditorButton clearButton;

        private System.ComponentModel.IContainer components = null;

        [System.ComponentModel.ToolboxItem(true)]

        public LookUpEdit()
        {
            InitializeComponent();
        }

        public Boolean HasClearButton
        {
            get { return _hasClearButton; }
            set
            {
                if (value)
                {
                    // Setting true while it is already true does nothing, so repeated assignments
                    // never add a second button or subscribe the handler twice.
                    if (!_hasClearButton)
                    {
                        clearButton = new EditorButton() { Kind = ButtonPredefines.Close };

                        this.Properties.ButtonClick += Properties_ButtonClick;

                        this.Properties.Buttons.Add(clearButton);
                        _hasClearButton = true;
                    }
                }
                else
                {
                    // Setting false when no button was added does nothing, so Remove and the
                    // unsubscribe only ever run against the instance created above.
                    if (_hasClearButton)
                    {
                        this.Properties.Buttons.Remove(clearButton);

                        this.Properties.ButtonClick -= Properties_ButtonClick;

                        _hasClearButton = false;

                    }

                }
            }
        }

 

        private void Properties_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            this.EditValue = null;
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

    }

}
