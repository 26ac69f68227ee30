/*
 * Carries which sales action a button performs, the ID of the entity it acts on and an optional
 * default quantity.
 */
using DraviNix.GenericData;

namespace DraviNix.Winforms
{
    public class ButtonParameters
    {
        public ButtonParameters(SalesActions ButtonType, string EntityID )
        {
            this.SalesAction = ButtonType;
            this.EntityID = EntityID;
        }
        public SalesActions SalesAction { get; set; }
        public string EntityID { get; set; }
        /// <summary>
        /// The constructor leaves this null; it is set separately.
        /// </summary>
        public decimal? DefaultQuantity { get; set; }
    }
}
