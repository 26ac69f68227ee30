using System;

namespace DraviNix.MasterData
{
    /// <summary>
    /// One line of the history of a work order.
    /// </summary>
    public class History
    {
        public int HistoryId { get; set; }

        public DateTime DateTime { get; set; }

        public string Description { get; set; }

        public int? LanmetoWorkOrderId { get; set; }
        public LanmetoWorkOrder LanmetoWorkOrder { get; set; }
    }
}
