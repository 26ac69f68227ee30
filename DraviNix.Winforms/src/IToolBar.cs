/*
 * Declares the toolbar contract used by entry forms, together with the delegate types it relies
 * on. It offers parameterless events for navigation, editing and reporting actions, plus search
 * and view events that carry text or a view id. Members also let callers query or set the form
 * state and show individual buttons.
 */
using System;
using System.Windows.Forms;

namespace DraviNix.Winforms
{

    /// <summary>
    /// Each value names one toolbar button that ShowButton can show or hide.
    /// </summary>
    public enum ToolBarButtonTypes
    {
        First, Previous, Next, Last, New, Modify, Cancel, Save, Delete, Refresh, Preview, PreviewUserReport, Search, Export
    }

    public delegate void ButtonClickDelegate(ButtonParameters p);
    public delegate void SearchEvent(String SearchText);
    public delegate void ViewDelegate(Int32 ViewId);
    public delegate bool ControlStateChangingDelegate(Control Control, bool State);


    public interface IToolBar
    {

        event ActionEvent MoveFirst;
        event ActionEvent MovePrevious;
        event ActionEvent MoveNext;
        event ActionEvent MoveLast;

        event ActionEvent New;
        event ActionEvent Modify;
        event ActionEvent Cancel;
        event ActionEvent Save;
        event ActionEvent Delete;

        event ActionEvent RefreshEvent;
        event ActionEvent Print;
        event ActionEvent Preview;
        event ActionEvent PreviewUserReport;
        event SearchEvent Search;
        event ActionEvent Export;

        event ViewDelegate LoadView;
        event ViewDelegate SaveView;
        bool AllowIncrementalSearch { get; set; }
        void FocusFindString();
        EntryFormController.FormStates CurrentFormState { get; set; }
        /// <summary>
        /// Show defaults to true, so hiding a button needs an explicit false.
        /// </summary>
        void ShowButton(ToolBarButtonTypes toolBarButtonTypes, bool Show = true);
        bool ViewButtonsVisible { get; set; }

    }


    public interface ICustomError
    {
        void SetError(String ErrorMessage);
    }

}

namespace DraviNix.Winforms
{
    public delegate void ActionEvent();
    public delegate FormActionResult ActionResultEvent();

    public delegate bool BeforeActionDelegate();
}
