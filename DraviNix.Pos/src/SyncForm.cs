/*
 * Lets the user run a synchronisation between the local and master databases from a ribbon group
 * on the MDI parent. Start runs SyncBL on a BackgroundWorker. Each log line SyncBL raises is
 * passed through ReportProgress, so it reaches the list box on the UI thread and is also written
 * to the application log. Synchronisation is refused while a SalesForm is open, and the form
 * cannot be closed while a worker is busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.MasterData;
using DraviNix.Winforms.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DraviNix.Winforms;

namespace DraviNix.Pos
{
    [Description("Synchronisatie van de gegevens")]
    public class SyncForm : BaseForm
    {
        /// <summary>
        /// Index returned by AddtoRibbon; the Activated and Deactivate handlers use it to show and
        /// hide this form's group.
        /// </summary>
        private int ribbonGroup;
        private BackgroundWorker backgroundWorkerSyncWithMaster;
        private Winforms.Controls.ListBox listBoxLog;
        private BackgroundWorker backgroundWorkerSyncLegacy;
        private IContainer components = null;

        public SyncForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True while either worker is running; FormClosing uses it to keep the form open.
        /// </summary>
        public bool IsBusy => backgroundWorkerSyncLegacy.IsBusy || backgroundWorkerSyncWithMaster.IsBusy;

        private void SyncForm_Load(object sender, EventArgs e)
        {
            // The ribbon group is created once on load; Activated and Deactivate, and the parent's
            // MdiChildActivate, which also comes when another child closes, then only show or hide
            // it through the stored index.
            MenuForm parentForm = (MenuForm)FormManager.ParentForm;
            parentForm.MdiChildActivate += (s, a) => { if (parentForm.ActiveMdiChild == this) this.SyncForm_Activated(s, a); else this.SyncForm_Deactivate(s, a); };
            this.ribbonGroup = parentForm.AddtoRibbon(
                "Synchronisatie",
                new List<Winforms.User_Controls.BarItemDefinition>
                {
                    new Winforms.User_Controls.BarItemDefinition("Start", startSync, "Show"),
                    new Winforms.User_Controls.BarItemDefinition("Wis log", clearLog, "Clear")
                });
        }

        private void clearLog(object sender, ItemClickEventArgs e)
        {
            this.listBoxLog.Items.Clear();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.StartSyncWithMaster();
        }

        /// <summary>
        /// A click while a sync is running is ignored, because RunWorkerAsync cannot start a worker
        /// that is already busy.
        /// </summary>
        private void StartSyncWithMaster()
        {
            if (FormManager.FindForm<SalesForm>() != null)
            {
                MessageBox.Show("Synchroniseren is niet toegestaan terwijl de kassa actief is");
                return;
            }

            if (!this.backgroundWorkerSyncWithMaster.IsBusy)
            {
                this.setButtons(false);
                this.backgroundWorkerSyncWithMaster.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a worker thread with fresh local and master contexts. The product caches are
        /// reset only when Sync returns without throwing, so later product lookups reload the
        /// synchronised data.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            var synchronisation = new SyncBL(new DraviNixContext(), new DraviNixMasterContext());

            synchronisation.Log += this.SyncBL_Log;

            synchronisation.Sync(Program.logger);

            // Reset the cache after a succesful synchronisation
            Data.Product.Cache.Reset();
            Data.Product.SearchCache.Reset();
        }

        private void setButtons(bool Enabled)
        {
        }

        /// <summary>
        /// Raised on the worker thread, so the text goes through ReportProgress instead of touching
        /// the list box directly; the percentage is always 0, and the text is the timestamp
        /// followed by the message.
        /// </summary>
        private void SyncBL_Log(DateTime LogDateTime, string LogText)
        {
            this.backgroundWorkerSyncWithMaster.ReportProgress(0, $"{LogDateTime} {LogText}");
            Program.logger.Info(LogText);
        }

        /// <summary>
        /// Selecting the last entry keeps the newest log line in view.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.listBoxLog.Items.Add(e.UserState);
            this.listBoxLog.SelectedIndex = this.listBoxLog.ItemCount - 1;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.setButtons(true);
        }

        private void startSync(object sender, ItemClickEventArgs e)
        {
            this.StartSyncWithMaster();
        }

        private void SyncForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.IsBusy)
            {
                MessageBox.Show("Wacht tot de synchronisatie klaar is");
                // Cancelling the close keeps the form and its worker alive until the
                // synchronisation ends.
                e.Cancel = true;
            }
        }

        private void SyncForm_Activated(object sender, EventArgs e)
        {
            MenuForm form = (MenuForm)FormManager.ParentForm;
            form.ShowRibbonGroup(this.ribbonGroup);
        }

        private void SyncForm_Deactivate(object sender, EventArgs e)
        {
            MenuForm form = (MenuForm)FormManager.ParentForm;
            form.HideRibbonGroup(this.ribbonGroup);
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
        /// Connects the master worker's DoWork, ProgressChanged and RunWorkerCompleted handlers and
        /// the form's Load, Activated, Deactivate and FormClosing events; SyncForm_Load depends on
        /// this wiring to register the ribbon group.
        /// </summary>
        private void InitializeComponent()
        {
            this.backgroundWorkerSyncWithMaster = new BackgroundWorker();
            this.listBoxLog = new Winforms.Controls.ListBox();
            this.backgroundWorkerSyncLegacy = new BackgroundWorker();
            ((ISupportInitialize)this.listBoxLog).BeginInit();
            this.SuspendLayout();

            // backgroundWorkerSyncWithMaster
            this.backgroundWorkerSyncWithMaster.WorkerReportsProgress = true;
            this.backgroundWorkerSyncWithMaster.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorkerSyncWithMaster.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorkerSyncWithMaster.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);

            // listBoxLog
            this.listBoxLog.Dock = DockStyle.Fill;
            this.listBoxLog.Location = new System.Drawing.Point(0, 0);
            this.listBoxLog.Name = "listBox1";
            this.listBoxLog.Size = new System.Drawing.Size(695, 466);
            this.listBoxLog.TabIndex = 0;

            // backgroundWorkerSyncLegacy
            this.backgroundWorkerSyncLegacy.WorkerReportsProgress = true;

            // SyncForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(695, 466);
            this.Controls.Add(this.listBoxLog);
            this.Name = "SyncForm";
            this.Text = "Synchronisatie";
            this.Activated += new EventHandler(this.SyncForm_Activated);
            this.Deactivate += new EventHandler(this.SyncForm_Deactivate);
            this.FormClosing += new FormClosingEventHandler(this.SyncForm_FormClosing);
            this.Load += new EventHandler(this.SyncForm_Load);
            ((ISupportInitialize)this.listBoxLog).EndInit();
            this.ResumeLayout(false);
        }
    }
}
