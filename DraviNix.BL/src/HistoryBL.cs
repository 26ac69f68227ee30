/*
 * Creates work-order history entries stamped with the local current time, and renders a list of
 * them as a simple HTML table with one row per entry. The optional header text is written before
 * the table; a null or empty header writes nothing.
 */
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Text;

namespace DraviNix.BL
{
    public class HistoryBL
    {

        public static string HistoryToHtml(List<History> Histories, string HeaderTitle = null)
        {
            StringBuilder log = new StringBuilder();
            if (!string.IsNullOrEmpty(HeaderTitle))
            {
                log.AppendLine((HeaderTitle ?? ""));
            }
            log.AppendLine("<table>");
            foreach (History history in Histories)
            {
                // The "D" format writes the long date pattern of the current culture, so the time
                // of day is not shown in the row.
                log.AppendLine($"<tr><td>{history.DateTime:D}</td><td>{history.Description}</td>");
            }
            log.AppendLine("</table>");
            return log.ToString();
        }
        public static History Create(string Description, LanmetoWorkOrder lanmetoWorkOrder)
        {
            return new History()
            {
                DateTime = DateTime.Now,
                LanmetoWorkOrder = lanmetoWorkOrder,
                Description = Description
            };
        }
    }
}
