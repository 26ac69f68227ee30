/*
 * Starts the point-of-sale application. A named mutex lets only one instance run;
 * Helpers.Initialize then runs with the optional first command-line argument as the profile. After
 * that, the program either refuses to continue when the parameters mark this pos as registered, or
 * sets the layout path and the product search cache and runs MenuForm. Application_ThreadException
 * is attached first in Main, so it shows and logs unhandled UI-thread exceptions.
 */
using System;
using System.Data.Entity.Validation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.MasterData;
using DraviNix.Winforms;
using log4net;

namespace DraviNix.Pos
{
    internal static class Program
    {
        internal static readonly ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so the mutex is held for the life of the process; WaitOne(0) returns at once,
        /// and it returns false when another instance owns the mutex.
        /// </summary>
        static Mutex mutex = new Mutex(true, "{E29838F4-76BA-4D68-BB4D-94C21266381E}"); // Use the same guid as the setup in order to match the corret mutex

        internal static Version CurrentVersion;

        [STAThread]
        static void Main(string[] parameters)
        {
            Application.ThreadException += Application_ThreadException;
            logger.Info("Priravex Pos started - standard version");

            // Prevent duplicate instance
            if (!mutex.WaitOne(0, false))
            {
                MessageBox.Show("Applicatie is al gestart.");
                logger.Info("Priravex Pos stopped - there is already an instance running.");
                return;
            }

            try
            {
                // A false result means the settings were invalid and a message has already been
                // shown; exceptions, such as a pos id that could not be validated, are reported
                // below and also end the program.
                if (!Helpers.Initialize(parameters.Length > 0 ? parameters[0] : null))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Er deed zich een fout voor bij de initialisatie van het programma");
                return;
            }

            // A registered pos cannot run this standard build, so only a message is shown and Main
            // returns without opening any form.
            if (ParameterBL.FdmIsActive)
            {
                MessageBox.Show(TextBL.GetText("WrongVersionStandard", "Deze kassa is ingesteld als een geregistreerde kassa maar dit programma is voor de standaard versie. Contacteer Priravex support om dit op te lossen."), TextBL.GetText("CheckParameters", "Controleer de instellingen"));
            }
            else
            {
                Common.LayoutPath = Settings.LocalPath(@"c:\DraviNix\Layouts\");
                logger.Debug("Launching menuform");
                Data.Product.SearchCache = new Data.CachedEntity<Data.ProductDto>(Includes: null, wherePredicate: null, SqlQuery: Resources.productSearchQuery);
                // 24 * 60 gives 1440 minutes, so the search cache expires after one day.
                Data.Product.SearchCache.TimeoutInMinutes = 24 * 60;
                Application.Run(new MenuForm());
            }
        }

        /// <summary>
        /// Shows the message and stack trace, then logs the exception and its inner exception; for
        /// Entity Framework validation failures it also logs one line for each invalid property of
        /// each entity.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show("Error message: " + e.Exception.Message + "\r\nStack trace: " + e.Exception.StackTrace, "Er is een fout opgetreden");

            logger.Error("Error occured in DraviNix", e.Exception);
            if (e.Exception.InnerException != null)
                logger.Error("Inner exception", e.Exception.InnerException);

            if (e.Exception is DbEntityValidationException dbEx)
            {
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        logger.Error($"Entity: {validationErrors.Entry.Entity} Property: {validationError.PropertyName} Message: {validationError.ErrorMessage}");
                    }
                }
            }
        }
    }
}
