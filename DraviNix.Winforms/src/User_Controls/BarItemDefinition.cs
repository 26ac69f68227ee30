/*
 * Plain settings for one toolbar item: caption, click handler, icon name, tooltip, item kind and
 * nullable form states. It also has slots for the bar item objects built from it.
 */
using DevExpress.XtraBars;
using System;
using static DraviNix.Winforms.User_Controls.BarItemDefinition;

namespace DraviNix.Winforms.User_Controls
{
    public class BarItemDefinition
    {
        public BarItemDefinition()
        { }

        /// <summary>
        /// The parameter order is Caption, Action, IconName, ToolTip, the states, then the kind.
        /// Omitted arguments leave null states and a Button kind.
        /// </summary>
        public BarItemDefinition(string Caption,
            ItemClickEventHandler Action,
            string IconName = null,
            string ToolTip = null,
            EntryFormController.FormStates? EnabledFormState = null,
            EntryFormController.FormStates? DisabledFormState = null,
            BarItemTypes BarItemType = BarItemTypes.Button)
        {
            this.Caption = Caption;
            this.Action = Action;
            this.IconName = IconName;
            this.EnabledFormState = EnabledFormState;
            this.DisabledFormState = DisabledFormState;
            this.ToolTip = ToolTip;
            this.BarItemType = BarItemType;
        }

        public BarItemTypes BarItemType { get; set; }
        public EntryFormController.FormStates? EnabledFormState { get; set; }
        public EntryFormController.FormStates? DisabledFormState { get; set; }
        public string Caption { get; set; }
        public ItemClickEventHandler Action { get; set; }
        public string IconName { get; set; }
        public string ToolTip { get; set; }

        /// <summary>
        /// Neither constructor sets these two properties, so both start null.
        /// </summary>
        public BarButtonItem BarButtonItem { get; set; }
        public BarToggleSwitchItem BarToggleSwitchItem { get; set; }

        public enum BarItemTypes
        {
            Button,
            ToggleSwitch
        }
    }
}
