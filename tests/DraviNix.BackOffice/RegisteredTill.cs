using System.Collections.Generic;
using System.Linq;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Testing
{
    /// <summary>
    /// The buttons of the till's screen for reprinting and, on a registered till, for the fiscal
    /// data module; the settings of a registered till.
    /// </summary>
    public partial class BackOffice
    {
        /// <summary>
        /// The FDM server of a registered till (its stand-in stubs/FDM.Server) on this machine.
        /// </summary>
        public const string FdmServerAddress = "127.0.0.1";
        public const int FdmServerPort = 8858;

        /// <summary>
        /// The badge of the back office's first user, as its barcode (parameter 2105) reads.
        /// </summary>
        public string Badge => $"29004{UserId:0000000}0";

        /// <summary>
        /// Adds "Herdruk" to the functions of the till's screen, in two columns right of the others,
        /// and, for a registered till, the X and Z reports, the FDM's report page and clocking on and off
        /// there, training and the pro forma ticket on the second page.
        /// </summary>
        public void AddButtons(bool registered)
        {
            var buttons = new List<(SalesActions Action, string Description)> { (SalesActions.ReprintLastTicket, "Herdruk") };
            if (registered)
                buttons.AddRange(new[] { (SalesActions.XReportFinancial, "X financieel"), (SalesActions.XReportUser, "X gebruikers"), (SalesActions.ZReportFinancial, "Z financieel"),
                    (SalesActions.ZReportUser, "Z gebruikers"), (SalesActions.LinkToXZReports, "FDM rapporten"), (SalesActions.ClockOn, "Dienst in"), (SalesActions.ClockOff, "Dienst uit") });
            using (var context = new DraviNixMasterContext())
            {
                var functions = context.LayoutProfileContainers.Single(c => c.LayoutProfileID == LayoutProfileId && c.ContainerID == 2);
                void add(int x, int y, SalesActions action, string description)
                {
                    var button = LayoutProfileBL.CreateButton();
                    (button.XPosition, button.YPosition, button.VerticalScale, button.ButtonType, button.Description) = (x, y, 1, (int)action, description);
                    button.LayoutProfileContainerID = functions.LayoutProfileContainerID;
                    context.LayoutProfileContainerButtons.Add(button);
                }
                for (int i = 0; i < buttons.Count; i++)
                    add(6 + i % 2 * 2, i / 2, buttons[i].Action, buttons[i].Description);
                if (registered)
                {
                    add(20, 2, SalesActions.ToggleTraining, "Training");
                    add(22, 2, SalesActions.PrintProForma, "Pro forma");
                }
                context.SaveChanges();
            }
            if (registered)
                SetUpRegisteredTill();
        }

        /// <summary>
        /// The till's own settings of a registered till: the fiscal data module is active, on the
        /// FDM server of this machine, with the till's serial, terminal and pass phrase; a cashier
        /// logs in with a badge once.
        /// </summary>
        public void SetUpRegisteredTill()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            ParameterBL.FdmIsActive = true;
            ParameterBL.FdmServerAddress = FdmServerAddress;
            ParameterBL.FdmServerPort = FdmServerPort;
            ParameterBL.FdmXZReportUrl = $"http://{FdmServerAddress}:{FdmServerPort}/";
            ParameterBL.FdmPassPhrase = "Bakkerij Peeters";
            ParameterBL.FdmPosSerial = "BPG0000001";
            ParameterBL.FdmTerminalId = "GENT-1";
            ParameterBL.FdmTerminalName = "Kassa 1";
            ParameterBL.LoginMode = LoginModes.LoginOnce;
            ParameterBL.Save();
        }
    }
}
