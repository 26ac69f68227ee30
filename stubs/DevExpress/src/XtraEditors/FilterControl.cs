// Stand-in for DevExpress XtraEditors (not served by any registry): the filter editor, used by the
// business layer only to turn a stored filter string into criteria. A component rather than a
// control, so it also works where no display is open.
using DevExpress.Data.Filtering;
using System.ComponentModel;

namespace DevExpress.XtraEditors
{
    public class FilterControl : Component
    {
        public string FilterString { get; set; }

        /// <summary>
        /// Parses FilterString on each read; an empty string gives null (no filter).
        /// </summary>
        public CriteriaOperator FilterCriteria => CriteriaOperator.Parse(FilterString);
    }
}
