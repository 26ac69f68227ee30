/*
 * Concrete sales order logic using every AbstractSalesOrderBL behaviour without changes.
 */
using DraviNix.GUI.Report;
using DraviNix.MasterData;
using DraviNix.GenericData;
using DevExpress.XtraReports.UI;

namespace DraviNix.BL
{
    public class SalesOrderBL : AbstractSalesOrderBL
    {
        public SalesOrderBL()
        {

        }
    }
}
