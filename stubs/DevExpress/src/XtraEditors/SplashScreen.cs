// Stand-in for DevExpress XtraSplashScreen and XtraWaitForm (not served by any registry): one wait
// form at a time, shown on top of the program while it is busy.
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace DevExpress.XtraWaitForm
{
    public class WaitForm : XtraForm
    {
    }
}

namespace DevExpress.XtraSplashScreen
{
    public static class SplashScreenManager
    {
        static Form form;

        /// <summary>
        /// The fade settings have no effect; a second call while a form is open throws only when
        /// asked to.
        /// </summary>
        public static void ShowForm(Form parentForm, Type formType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (form != null)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("A splash form is already open.");
                return;
            }
            form = (Form)Activator.CreateInstance(formType);
            form.Show(parentForm);
            form.Refresh();
        }

        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            if (form == null)
            {
                if (throwExceptionIfAlreadyClosed) throw new InvalidOperationException("No splash form is open.");
                return;
            }
            form.Close();
            form.Dispose();
            form = null;
        }
    }
}
