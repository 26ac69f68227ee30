using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DraviNix.Winforms;
using Timer = System.Windows.Forms.Timer;

namespace DraviNix.Pos.Tests
{
    /// <summary>
    /// Drives the till's screens as a cashier does, on a thread of its own with a WinForms message
    /// loop: clicking buttons and ribbon items, typing into boxes, moving through grids. The code
    /// shows its messages with MessageBox.Show; under Mono a message box is a form in
    /// Application.OpenForms, so a timer keeps its text and answers OK or Yes.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> scenarios = new BlockingCollection<Action>();
        private static Thread thread;
        private static List<string> messages;
        private static Exception failure;

        /// <summary>
        /// Runs the scenario on the UI thread and returns the texts of the message boxes it
        /// answered. An exception in the scenario or in an event handler of the screens fails it.
        /// All scenarios share one UI thread, as the windows of a program do.
        /// </summary>
        public static List<string> Run(Action scenario)
        {
            if (thread == null)
            {
                thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    Application.ThreadException += fail;
                    foreach (var next in scenarios.GetConsumingEnumerable()) next();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            messages = new List<string>();
            failure = null;
            using (var done = new ManualResetEventSlim())
            {
                scenarios.Add(() =>
                {
                    using (var timer = new Timer { Interval = 100 })
                    {
                        timer.Tick += (sender, e) => answerMessageBoxes();
                        timer.Start();
                        try
                        {
                            scenario();
                        }
                        catch (Exception ex)
                        {
                            failure = failure ?? ex;
                        }
                    }
                    done.Set();
                });
                bool finished = done.Wait(TimeSpan.FromMinutes(2));
                if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
                if (!finished) throw new TimeoutException("The screens hang; messages: " + string.Join(" | ", messages));
            }
            return messages;
        }

        private static void fail(object sender, ThreadExceptionEventArgs e) => failure = failure ?? e.Exception;

        private static void answerMessageBoxes()
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.DialogResult == DialogResult.None).ToList())
            {
                object field(string name) => box.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                messages.Add((string)field("msgbox_text"));
                var buttons = (MessageBoxButtons)field("msgbox_buttons");
                box.DialogResult = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
            }
        }

        /// <summary>
        /// Lets the screens run until the condition holds.
        /// </summary>
        public static void Until(Func<bool> condition, string what)
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
                if (DateTime.Now > deadline) throw new TimeoutException("Waited in vain for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        public static IEnumerable<Control> Controls(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        public static T Find<T>(Control parent, string name) where T : Control =>
            Controls(parent).OfType<T>().Single(c => c.Name == name);

        /// <summary>
        /// Clicks the ribbon item or the button with the caption, once it is shown.
        /// </summary>
        public static void Click(Control parent, string caption)
        {
            ToolStripItem item = null;
            Button button = null;
            Until(() => (item = Controls(parent).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Text == caption && i.Enabled)) != null
                || (button = Controls(parent).OfType<Button>().FirstOrDefault(b => b.Text == caption && b.Visible && b.Enabled)) != null, caption);
            if (item != null) item.PerformClick();
            else button.PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Moves the focus of the grid to the row that matches, as the cursor keys do.
        /// </summary>
        public static void Select<T>(Control form, string grid, Func<T, bool> match)
        {
            var view = (GridView)Find<GridControl>(form, grid).MainView;
            int handle = Enumerable.Range(0, view.RowCount).Single(h => view.GetRow(h) is T row && match(row));
            view.MoveFirst();
            for (int i = 0; i < handle; i++) view.MoveNext();
            Application.DoEvents();
        }

        /// <summary>
        /// Types the text into the box as the keyboard, or a scanner, does; "\r" is Enter.
        /// </summary>
        public static void Type(Control box, string text)
        {
            box.Focus();
            foreach (char c in text)
            {
                var message = Message.Create(box.Handle, 0x0102 /* WM_CHAR */, (IntPtr)c, IntPtr.Zero);
                box.WindowTarget.OnMessage(ref message);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Opens a form from the menu's ribbon and waits until it is shown.
        /// </summary>
        public static T Open<T>(MenuForm menu, string caption) where T : Form
        {
            Click(menu, caption);
            T form = null;
            Until(() => (form = FormManager.FindForm<T>()) != null && form.Visible, typeof(T).Name);
            return form;
        }

        /// <summary>
        /// Runs the action, which shows the form and returns when it is closed (a modal form or
        /// the main window), and drives the form once it is shown; the driver closes it.
        /// </summary>
        public static void Dialog<T>(Action open, Action<T> drive) where T : Form
        {
            bool driven = false;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form == null) return;
                    timer.Stop();
                    driven = true;
                    try
                    {
                        drive(form);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                        form.DialogResult = DialogResult.Abort;
                    }
                };
                timer.Start();
                open();
            }
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            if (!driven) throw new InvalidOperationException(typeof(T).Name + " was not shown");
        }
    }
}
