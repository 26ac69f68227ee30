/*
 * Builds the main window as an MDI container and registers itself as FormManager.ParentForm. The
 * constructor then adds a first ribbon group with the till, sync and exit items. AddtoRibbon puts
 * each group of items into a GroupBox with a ToolStrip inside the ribbon panel and returns its
 * index. ShowRibbonGroup and HideRibbonGroup later use that index to toggle the group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DraviNix.Winforms;
using DraviNix.Winforms.Forms;
using DraviNix.Winforms.User_Controls;

namespace DraviNix.Pos
{
    /// <summary>
    /// The main window: MDI parent of the forms FormManager opens, with a ribbon in which every
    /// child form can add its own group.
    /// </summary>
    public class MenuForm : BaseForm
    {
        private FlowLayoutPanel ribbon;
        private List<GroupBox> ribbonGroups = new List<GroupBox>();
        private IContainer components = null;

        public MenuForm()
        {
            InitializeComponent();
            // This is set before any item handler below can call FormManager.Activate.
            FormManager.ParentForm = this;

            // This is the first call, so this group gets index 0.
            this.AddtoRibbon(
                "Menu",
                new List<BarItemDefinition>
                {
                    new BarItemDefinition("Kassa", openSalesForm, "Show"),
                    new BarItemDefinition("Synchronisatie", openSyncForm, "Refresh"),
                    new BarItemDefinition("Afsluiten", exit, "Close")
                });
        }

        /// <summary>
        /// Adds a group with one item per definition and stores the item back in the definition.
        /// Returns the index that ShowRibbonGroup and HideRibbonGroup take.
        /// </summary>
        public int AddtoRibbon(string Caption, List<BarItemDefinition> Items)
        {
            // CanOverflow is false, so every item stays on the strip instead of moving into an
            // overflow menu. The strip is placed by hand inside the group box, not docked.
            var toolStrip = new ToolStrip { Dock = DockStyle.None, Location = new System.Drawing.Point(3, 16), GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false };

            foreach (var definition in Items)
            {
                var item = BaseRibbon.CreateBarItem(definition);
                item.TextImageRelation = TextImageRelation.ImageAboveText;
                toolStrip.Items.Add(item);
            }

            var group = new GroupBox { Text = Caption, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            group.Controls.Add(toolStrip);
            this.ribbon.Controls.Add(group);
            this.ribbonGroups.Add(group);
            // The index is the group's position in ribbonGroups. Nothing in this class removes
            // groups, so earlier indices stay valid.
            return this.ribbonGroups.Count - 1;
        }

        /// <summary>
        /// Group must be an index returned by AddtoRibbon. Any other value makes the List indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public void ShowRibbonGroup(int Group)
        {
            this.ribbonGroups[Group].Visible = true;
        }

        public void HideRibbonGroup(int Group)
        {
            this.ribbonGroups[Group].Visible = false;
        }

        /// <summary>
        /// FormManager.Activate is given the form type to open.
        /// </summary>
        private void openSalesForm(object sender, ItemClickEventArgs e)
        {
            FormManager.Activate(typeof(SalesForm));
        }

        private void openSyncForm(object sender, ItemClickEventArgs e)
        {
            FormManager.Activate(typeof(SyncForm));
        }

        private void exit(object sender, ItemClickEventArgs e)
        {
            // Closing this form ends the Application.Run loop that Program starts with it.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The ribbon docks at the top without wrapping, so the groups stay in one row and its
        /// height follows the tallest group.
        /// </summary>
        private void InitializeComponent()
        {
            this.ribbon = new FlowLayoutPanel();
            this.SuspendLayout();

            // ribbon
            this.ribbon.Dock = DockStyle.Top;
            this.ribbon.AutoSize = true;
            this.ribbon.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ribbon.WrapContents = false;
            this.ribbon.Name = "ribbon";

            // MenuForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.ribbon);
            this.IsMdiContainer = true;
            this.Name = "MenuForm";
            this.Text = "DraviNix Kassa";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
