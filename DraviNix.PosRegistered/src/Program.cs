/*
 * Starts the registered point-of-sale client, allowing one running instance through a named mutex.
 * It then initializes the shared helpers and refuses to continue unless ParameterBL.FdmIsActive is
 * true. Finally it sets up the product search cache and runs the menu form. Unhandled UI-thread
 * exceptions are shown to the user and logged, along with the inner exception and each entity
 * validation error.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using DraviNix.Pos;
using DraviNix.BL;
using log4net;
using System.Linq.Expressions;
using DraviNix.Data;
using log4net.Config;
using System.Data.Entity.Validation;
using System.Security.Policy;

namespace DraviNix.PosRegistered
{
    static class Program
    {
        internal static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        internal static Version CurrentVersion;
        /// <summary>
        /// Requested as initially owned; if another process already holds this name, ownership is
        /// not granted and the later WaitOne fails. Being a static field keeps the mutex alive
        /// while the process runs.
        /// </summary>
        static Mutex mutex = new Mutex(true, @"{B986F717-B472-4AEA-B84F-21902D38B4CA}");

        /// <summary>
        /// De hoofdcontainer van de toepassing.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Hooked up before anything else so errors raised on the UI thread during
            // Application.Run reach the handler.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            logger.Info("DraviNix V7 Pos started - registered version");

            // A zero timeout makes this a check rather than a wait, so a second launch stops at
            // once.
            if (!mutex.WaitOne(0, false))
            {
                MessageBox.Show("Applicatie is al gestart.");
                logger.Info("DraviNix stopped - there is already an instance running.");
            }
            else
            {
                try
                {
                    // A false result ends startup without a message; a thrown exception is shown
                    // before exiting.
                    if (!DraviNix.Pos.Helpers.Initialize(null))
                        return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Er deed zich een fout voor bij de initialisatie van het programma");
                    return;
                }

                if (!ParameterBL.FdmIsActive)
                {
                    System.Windows.Forms.MessageBox.Show(TextBL.GetText("WrongVersionRegistered", "Deze kassa is ingesteld als een standaard kassa maar dit programma is voor de geregistreerde versie. Contacteer Priravex support om dit op te lossen."), TextBL.GetText("CheckParameters", "Controleer de instellingen"));
                    return;
                }

                Product.SearchCache = new CachedEntity<ProductDto>(null, null, DraviNix.Data.Resources.productSearchQuery);
                // 1440 minutes is 24 hours.
                Product.SearchCache.TimeoutInMinutes = 1440;
                Application.Run(new MenuForm());
            }
            
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show("Error message: " + e.Exception.Message + "\r\nStack trace: " + e.Exception.StackTrace, "Er is een fout opgetreden");
            logger.Error("Error occured in DraviNix", e.Exception);
            if(e.Exception.InnerException != null)
                logger.Error("Inner exception", e.Exception.InnerException);

            // Details for each property are not in the exception message, so they are logged one
            // line per validation error.
            var validationException = e.Exception as DbEntityValidationException;
            if (validationException != null)
            {
                foreach (var entityValidationResult in validationException.EntityValidationErrors)
                {
                    foreach (var error in entityValidationResult.ValidationErrors)
                    {
                        logger.Error(string.Format("Entity: {0} Property: {1} Message: {2}", entityValidationResult.Entry.Entity, error.PropertyName, error.ErrorMessage));
                    }
                }
            }
        }
    }
}
