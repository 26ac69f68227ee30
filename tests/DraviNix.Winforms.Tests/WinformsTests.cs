/*
 * Shows real WinForms forms and drives EntryFormController, FunctionPanel and BaseRibbon through
 * their buttons and keys. EntryForm hosts a binding source, a ribbon, a text box and a check box
 * for the controller, and Press feeds keys straight into its KeyDown handling. AllControls and
 * RibbonItem find toolbar items by name anywhere inside the ribbon. The tests cover the
 * controller's viewing, modifying and creating states, the function panel's layout and click
 * reports, and the ribbon's events and visibility settings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Winforms;
using DraviNix.Winforms.User_Controls;
using DevExpress.XtraBars;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviNix.Winforms.Tests
{
    // Run under a display (xvfb-run): the forms are shown so their buttons can be clicked.
    public class WinformsTests
    {
        /// <summary>
        /// The controller is given this form's binding source and ribbon, and the two fields are
        /// registered with it in the test.
        /// </summary>
        private class EntryForm : Form
        {
            public readonly BindingSource BindingSource = new BindingSource();
            public readonly BaseRibbon Ribbon = new BaseRibbon { Dock = DockStyle.Top };
            public readonly Controls.TextBox TextBoxName = new Controls.TextBox { Top = 120 };
            public readonly Controls.CheckBox CheckBoxIsShop = new Controls.CheckBox { Top = 150 };

            public EntryForm()
            {
                Controls.Add(TextBoxName);
                Controls.Add(CheckBoxIsShop);
                Controls.Add(Ribbon);
            }

            /// <summary>
            /// Calling OnKeyDown directly raises the form's KeyDown without keyboard focus, so
            /// whatever handles that event sees the key.
            /// </summary>
            public void Press(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        /// <summary>
        /// Walks depth first, yielding each control before its children, so controls nested inside
        /// the ribbon are found as well.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var child in AllControls(c))
                    yield return child;
            }
        }

        /// <summary>
        /// Items[name] returns null on a ToolStrip without that item, so First takes the first
        /// ToolStrip that has it and throws if none does.
        /// </summary>
        private static ToolStripItem RibbonItem(BaseRibbon ribbon, string name) =>
            AllControls(ribbon).OfType<ToolStrip>().Select(t => t.Items[name]).First(i => i != null);

        [Fact]
        public void EntryFormControllerWalksNewEditSaveCancelAndNavigation()
        {
            // Three rows, and only the first is a shop; it is the row shown after Initialise.
            var warehouses = new List<Warehouse>
            {
                new Warehouse { WarehouseId = 1, WarehouseCode = "W1", Name = "Gent", IsShop = true },
                new Warehouse { WarehouseId = 2, WarehouseCode = "W2", Name = "Brugge" },
                new Warehouse { WarehouseId = 3, WarehouseCode = "W3", Name = "Antwerpen" },
            };
            var saved = new List<Warehouse>();

            using (var form = new EntryForm())
            {
                form.BindingSource.DataSource = warehouses;
                var controller = new EntryFormController
                {
                    ParentForm = form,
                    SelectedBindingSource = form.BindingSource,
                    AssociatedToolBar = form.Ribbon
                };
                controller.AddControl(form.TextBoxName, "Name");
                // ModifyOnly opens the check box while modifying but keeps it closed while
                // creating, as the F5 step asserts.
                controller.AddControl(form.CheckBoxIsShop, "IsShop", EntryFormController.EditStates.ModifyOnly);
                // As the tills' forms do: a new entity is added to the list, cancelling it removes it.
                controller.Create += () => form.BindingSource.Position = form.BindingSource.Add(new Warehouse { WarehouseId = 4 });
                controller.Cancel += () =>
                {
                    // The state is still Creating when Cancel is raised, since the new row is
                    // removed; in Modifying nothing is dropped.
                    if (controller.CurrentFormState == EntryFormController.FormStates.Creating)
                        form.BindingSource.RemoveCurrent();
                };
                // The FormActionResult returned here lets the controller go back to Viewing, as
                // asserted after F12.
                controller.Save += () => { saved.Add((Warehouse)form.BindingSource.Current); return new FormActionResult(); };
                controller.Initialise();
                form.Show();
                Application.DoEvents();

                // Viewing: the fields are closed and show the first row, Gent, which is a shop.
                Assert.False(form.TextBoxName.Enabled);
                Assert.Equal("Gent", form.TextBoxName.Text);
                Assert.True(form.CheckBoxIsShop.Checked);

                // Navigation through the ribbon's buttons.
                RibbonItem(form.Ribbon, "barButtonItemNext").PerformClick();
                Assert.Equal("Brugge", form.TextBoxName.Text);
                Assert.False(form.CheckBoxIsShop.Checked);
                RibbonItem(form.Ribbon, "barButtonItemLast").PerformClick();
                Assert.Equal("Antwerpen", form.TextBoxName.Text);
                RibbonItem(form.Ribbon, "barButtonItemPrevious").PerformClick();
                RibbonItem(form.Ribbon, "barButtonItemFirst").PerformClick();
                // Last, Previous and then First end on position 0.
                Assert.Equal(0, form.BindingSource.Position);

                // F6 edits: the fields open, navigation is refused, F12 saves into the entity.
                form.Press(Keys.F6);
                Assert.Equal(EntryFormController.FormStates.Modifying, controller.CurrentFormState);
                Assert.True(form.TextBoxName.Enabled);
                Assert.True(form.CheckBoxIsShop.Enabled);
                controller.NavigateNext();
                // While modifying, NavigateNext leaves the position at 0.
                Assert.Equal(0, form.BindingSource.Position);
                form.TextBoxName.Text = "Gent Centrum";
                form.CheckBoxIsShop.Checked = false;
                form.Press(Keys.F12);
                Assert.Equal(EntryFormController.FormStates.Viewing, controller.CurrentFormState);
                // Save received the very object from the list, and the binding has already written
                // the edited name and flag into it.
                Assert.Same(warehouses[0], saved.Single());
                Assert.Equal("Gent Centrum", warehouses[0].Name);
                Assert.False(warehouses[0].IsShop);
                Assert.False(form.TextBoxName.Enabled);

                // F5 creates a new row with only the create fields open; Esc cancels and drops it.
                form.Press(Keys.F5);
                Assert.Equal(EntryFormController.FormStates.Creating, controller.CurrentFormState);
                // The row added through the binding source is in the warehouses list itself, which
                // now counts 4.
                Assert.Equal(4, warehouses.Count);
                Assert.True(form.TextBoxName.Enabled);
                Assert.False(form.CheckBoxIsShop.Enabled);
                form.TextBoxName.Text = "Oostende";
                form.Press(Keys.Escape);
                Assert.Equal(EntryFormController.FormStates.Viewing, controller.CurrentFormState);
                // Esc removed the new row, so its Oostende name was never saved; saved still holds
                // only the Gent save.
                Assert.Equal(3, warehouses.Count);
                Assert.False(form.TextBoxName.Enabled);
                Assert.Single(saved);
            }
        }

        [Fact]
        public void FunctionPanelButtonsReportTheirSalesAction()
        {
            using (var form = new Form { ClientSize = new Size(600, 400) })
            {
                // Each grid cell is 80 pixels with a 5 pixel margin, so one cell step is 85
                // pixels.
                var panel = new FunctionPanel { Dock = DockStyle.Fill, GridSize = 80, GridMargin = 5 };
                form.Controls.Add(panel);
                form.Show();
                Application.DoEvents();

                var clicked = new List<ButtonParameters>();
                panel.ButtonClick += p => clicked.Add(p);

                var payment = panel.AddButton(X: 0, Y: 0, HorizontalScale: 1, VerticalScale: 1, "Cash", SalesActions.Payment, "1", BackGroundColor: Color.Yellow, ForegroundColor: null, null);
                // Placed at column 1, row 0, two cells wide and one cell high.
                var product = panel.AddItem("P001", "Brood", 1, 0, 2, 1, null);
                var drawer = panel.AddButton(X: 0, Y: 1, HorizontalScale: 1, VerticalScale: 1, "Lade", SalesActions.OpenDrawer, null, BackGroundColor: Color.Empty, ForegroundColor: null, null);
                Application.DoEvents();

                // Seven columns of 85 fit in the 600 pixel width, as 7 × 85 = 595.
                Assert.Equal(7, panel.NumberOfColumns);
                // Left is 5 + 1 × 85 = 90, top is 5, width is 2 × 80 + 5 = 165 and height is one
                // cell of 80.
                Assert.Equal(new Rectangle(90, 5, 165, 80), product.Bounds);

                product.PerformClick();
                payment.PerformClick();
                drawer.PerformClick();
                // The drawer button has no entity id, so its entry ends in a space.
                Assert.Equal(new[] { "Product P001", "Payment 1", "OpenDrawer " }, clicked.Select(p => p.SalesAction + " " + p.EntityID));

                panel.Clear();
                // Clear removes every button from the panel's controls.
                Assert.Empty(panel.Controls);
            }
        }

        [Fact]
        public void BaseRibbonButtonsRaiseTheirToolBarEvents()
        {
            using (var form = new Form { ClientSize = new Size(1200, 300) })
            {
                var ribbon = new BaseRibbon { Dock = DockStyle.Top, Size = new Size(1200, 120) };
                form.Controls.Add(ribbon);
                var raised = new List<string>();
                // The events are subscribed through the IToolBar interface, the same way the
                // controller sees the ribbon.
                IToolBar toolBar = ribbon;
                toolBar.New += () => raised.Add("New");
                toolBar.Modify += () => raised.Add("Modify");
                toolBar.Save += () => raised.Add("Save");
                toolBar.Cancel += () => raised.Add("Cancel");
                toolBar.Delete += () => raised.Add("Delete");
                toolBar.RefreshEvent += () => raised.Add("Refresh");
                toolBar.MoveFirst += () => raised.Add("First");
                toolBar.MovePrevious += () => raised.Add("Previous");
                toolBar.MoveNext += () => raised.Add("Next");
                toolBar.MoveLast += () => raised.Add("Last");
                toolBar.Print += () => raised.Add("Print");
                toolBar.Preview += () => raised.Add("Preview");
                toolBar.PreviewUserReport += () => raised.Add("PreviewUserReport");
                toolBar.Export += () => raised.Add("Export");
                toolBar.Search += text => raised.Add("Search " + text);
                toolBar.LoadView += id => raised.Add("LoadView " + id);
                var select = new BarItemDefinition("Selecteer", (s, e) => raised.Add("Selecteer"), "Show");
                // The added item gets a group of its own, Klant, and its handler is checked below
                // as "Selecteer".
                ribbon.AddGroup("Klant", new List<BarItemDefinition> { select });
                form.Show();
                Application.DoEvents();

                // The LoadView2 button raises LoadView with id 2.
                foreach (var name in new[] { "New", "Modify", "Save", "Cancel", "Delete", "Refresh", "First", "Previous", "Next", "Last",
                    "Print", "Preview", "PreviewUserReport", "Export", "LoadView2" })
                    RibbonItem(ribbon, "barButtonItem" + name).PerformClick();
                ((ToolStripTextBox)RibbonItem(ribbon, "toolStripTextBoxSearch")).Text = "gent";
                RibbonItem(ribbon, "barButtonItemSearch").PerformClick();
                select.BarButtonItem.PerformClick();
                // The list matches the click order one for one, so each button raised exactly its
                // own event once.
                Assert.Equal(new[] { "New", "Modify", "Save", "Cancel", "Delete", "Refresh", "First", "Previous", "Next", "Last",
                    "Print", "Preview", "PreviewUserReport", "Export", "LoadView 2", "Search gent", "Selecteer" }, raised);

                // The visibility settings hide buttons and groups; while editing only Save, Cancel and
                // the added items stay enabled.
                ribbon.NewButtonVisible = BarItemVisibility.Never;
                // Hiding the navigation group hides its buttons, Next among them.
                ribbon.NavigationGroupVisible = false;
                toolBar.ShowButton(ToolBarButtonTypes.Delete, false);
                // In the Modifying state Modify is disabled while Save and the added Selecteer
                // item stay enabled.
                toolBar.CurrentFormState = EntryFormController.FormStates.Modifying;
                Application.DoEvents();
                Assert.False(RibbonItem(ribbon, "barButtonItemNew").Visible);
                Assert.False(RibbonItem(ribbon, "barButtonItemDelete").Visible);
                Assert.False(RibbonItem(ribbon, "barButtonItemNext").Visible);
                Assert.True(RibbonItem(ribbon, "barButtonItemSave").Visible);
                Assert.False(RibbonItem(ribbon, "barButtonItemModify").Enabled);
                Assert.True(RibbonItem(ribbon, "barButtonItemSave").Enabled);
                Assert.True(select.BarButtonItem.Enabled);
            }
        }
    }
}
