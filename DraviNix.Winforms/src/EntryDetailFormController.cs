/*
 * Drives the editable detail area of an entry form: controls bound to one BindingSource are sorted
 * into three lists by when they may be edited, then enabled or disabled from the form state and
 * whether the source has rows. Toolbar create and delete requests are relayed to this class's own
 * events, and the Creating and Deleting handlers can veto them. SelectedBindingSource must be set
 * before AddControl or any state change, and controls and the toolbar should be in place before
 * Initialise runs. SetError later routes a column's validation message to the control bound to
 * that column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid.Views.Grid;
using DraviNix.Winforms.UserControls;
namespace DraviNix.Winforms
{
    public class EntryDetailFormController
    {
        public EntryDetailFormController()
        {
            ControlsCreateAndModify = new List<Control>();
            ControlsCreateOnly = new List<Control>();
            ControlsModifyOnly = new List<Control>();
        }
        public string Name { get; set; }
        public GridView RelatedGridView { get; set; }
        /// <summary>
        /// AddControl puts each control into one of these lists according to its EditState; the
        /// list decides in which form states the control is enabled.
        /// </summary>
        public List<Control> ControlsCreateAndModify { get; set; }
        public List<Control> ControlsCreateOnly { get; set; }
        public List<Control> ControlsModifyOnly { get; set; }
        public BindingSource SelectedBindingSource { get; set; }
        public ToolBarDetail AssociatedToolBarDetail { get; set; }
        /// <summary>
        /// Focused after a create, once the controls have been re-enabled.
        /// </summary>
        public Control ControlWithFocusOnCreate { get; set; }

        /// <summary>
        /// Creating and Deleting handlers return false to cancel the action; with no handler the
        /// action goes ahead.
        /// </summary>
        public event BeforeActionDelegate Creating;
        public event ActionEvent Create;
        public event BeforeActionDelegate Deleting;
        public event ActionEvent Delete;

        /// <summary>
        /// Lets a subscriber veto a state change; returning false leaves the grid, the controls and
        /// the toolbar as they are.
        /// </summary>
        public delegate bool ControlStateChangingDelegate(EntryFormController.FormStates NewFormstate);
        public event ControlStateChangingDelegate ControlStateChanging;

        /// <summary>
        /// Each call subscribes to the toolbar again, so calling it twice would run every handler
        /// twice. It starts in Viewing, which disables all listed controls.
        /// </summary>
        public void Initialise()
        {
            if (this.AssociatedToolBarDetail != null)
                {
                this.AssociatedToolBarDetail.Create += AssociatedToolBarDetail_Create;
                this.AssociatedToolBarDetail.Creating += AssociatedToolBarDetail_Creating;
                this.AssociatedToolBarDetail.Deleting += AssociatedToolBarDetail_Deleting;
                this.AssociatedToolBarDetail.Delete += AssociatedToolBarDetail_Delete;
            }
            ChangeControlState(EntryFormController.FormStates.Viewing);
            InitialiseControls(ControlsCreateAndModify);
            InitialiseControls(ControlsCreateOnly);
            InitialiseControls(ControlsModifyOnly);
        }
        public void ChangeControlState(EntryFormController.FormStates NewFormState)
        {
            // With several subscribers only the last handler's return value decides, as for any
            // multicast delegate with a result.
            if (this.ControlStateChanging != null && !this.ControlStateChanging(NewFormState))
                return;

            // Example: in Creating with rows present, CreateAndModify and CreateOnly controls are
            // enabled and ModifyOnly ones disabled; with no rows every list is disabled, whatever
            // the state.
            bool hasRows = this.SelectedBindingSource.Count > 0;
            if (this.RelatedGridView != null)
                this.RelatedGridView.OptionsBehavior.Editable = NewFormState != EntryFormController.FormStates.Viewing;

            ChangeControlState(this.ControlsCreateAndModify, (hasRows 
                                                                && 
                                                                (NewFormState == EntryFormController.FormStates.Creating 
                                                                    || 
                                                                    NewFormState == EntryFormController.FormStates.Modifying)));
            ChangeControlState(this.ControlsCreateOnly, (hasRows && NewFormState == EntryFormController.FormStates.Creating));
            ChangeControlState(this.ControlsModifyOnly, (hasRows && NewFormState == EntryFormController.FormStates.Modifying));

            if (AssociatedToolBarDetail != null)
            {
                // The toolbar is told both whether editing is under way and whether there are
                // rows, so it can set its own buttons.
                AssociatedToolBarDetail.ChangeState(NewFormState != EntryFormController.FormStates.Viewing, hasRows);
            }
        }

        public void AddControl(Control c, 
                                string FieldName, 
                                EntryFormController.EditStates EditState = EntryFormController.EditStates.CreateAndModify, 
                                string Mask = null, 
                                bool ClearExistingBindings = true)
        {
            // Passing false keeps bindings made earlier on the control.
            if (ClearExistingBindings)
                c.DataBindings.Clear();
            // Binds the EditValue property with formatting on, so the control must expose an
            // EditValue property.
            c.DataBindings.Add("EditValue", this.SelectedBindingSource, FieldName, true);
            // SetError finds the control again by comparing this Tag with a column name.
            c.Tag = FieldName;

            // An EditState outside the three cases leaves the control bound but in no list, so
            // state changes and SetError never reach it.
            switch (EditState)
            {
                case EntryFormController.EditStates.CreateAndModify:
                    ControlsCreateAndModify.Add(c);
                    break;
                case EntryFormController.EditStates.CreateOnly:
                    ControlsCreateOnly.Add(c);
                    break;
                case EntryFormController.EditStates.ModifyOnly:
                    ControlsModifyOnly.Add(c);
                    break;
            }
            if (Mask != null)
            {
                Formatting.ApplyFormat(c, Mask);
            }
        }
        private void AssociatedToolBarDetail_Delete()
        {
            if (this.Delete != null)
                this.Delete();
            // Returns to Modifying rather than Viewing; hasRows is recomputed, so removing the
            // last row disables the controls.
            ChangeControlState(EntryFormController.FormStates.Modifying);
        }
        private bool AssociatedToolBarDetail_Deleting()
        {
            return (this.Deleting == null || this.Deleting());
        }
        private bool AssociatedToolBarDetail_Creating()
        {
            return (this.Creating == null || this.Creating());
        }
        private void AssociatedToolBarDetail_Create()
        {
            CreateDetailItemInternal();
        }
        private void CreateDetailItemInternal()
        {
            if (this.Create != null)
                this.Create();
            // The state change comes after the Create handlers so hasRows sees any row they added,
            // and the focus comes last because a disabled control cannot take focus.
            ChangeControlState(EntryFormController.FormStates.Creating);
            if (this.ControlWithFocusOnCreate != null)
                this.ControlWithFocusOnCreate.Focus();
        }
        public void CreateDetailItem()
        {
            // Applies the same veto the toolbar path applies before its Create event, for callers
            // that start a create without the toolbar.
            if (this.Creating == null || this.Creating())
            {
                CreateDetailItemInternal();
            }
        }
        public void ChangeControlState(List<Control> Controls, bool NewState)
        {
            // A null list is ignored.
            if (Controls == null) return;
            foreach (Control c in Controls)
            {
                c.Enabled = NewState;
            }
        }
        void InitialiseControls(List<Control> ControlsToInitiliaze)
        {
            if (ControlsToInitiliaze == null) return;
            foreach (Control c in ControlsToInitiliaze)
            {
                Formatting.InitializeControl(c);
            }
        }

        internal bool SetError(string ColumnName, string ErrorMessage, DXErrorProvider ErrorProvider)
        {
            bool SetError = false;
            // The cast below assumes each Tag is a string or null, as AddControl sets it.
            foreach (Control c in this.ControlsCreateAndModify.Concat(this.ControlsCreateOnly).Concat(this.ControlsModifyOnly))
            {
                if ((string)c.Tag == ColumnName)
                {
                    // Every ICustomError control with a matching tag gets the message and the
                    // search goes on; the first plain control that matches gets the message
                    // through ErrorProvider and stops the search.
                    if (c is ICustomError)
                    {
                        ((ICustomError)c).SetError(ErrorMessage);
                        SetError = true;
                    }
                    else
                    {
                        ErrorProvider.SetError(c, ErrorMessage);
                        SetError = true;
                        break;
                    }
                }
            }
            // True when at least one control matched ColumnName, so the caller can tell whether
            // the error was shown.
            return SetError;
        }
    }
}
