/*
 * Checks a single container on its own: an empty description, or a zero GridSize, GridMargin or
 * ContainerID, each adds an error. Unlike the container check in LayoutProfileBL, any nonzero grid
 * size passes here and buttons are not looked at.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class LayoutProfileContainerBL
    {
        public static ActionResult Validate(LayoutProfileContainer LayoutProfileContainerToValidate)
        {
            ActionResult ar = new ActionResult() { ActionState = ActionStates.Ok };
            if (string.IsNullOrEmpty(LayoutProfileContainerToValidate.DescriptionContainer))
            {
                ar.SetError("DescriptionContainer", "Mag niet leeg zijn");
            }
            if (LayoutProfileContainerToValidate.GridSize == 0)
            {
                ar.SetError("GridSize", "Grid size mag niet 0 zijn.");
            }
            if (LayoutProfileContainerToValidate.GridMargin == 0)
            {
                ar.SetError("GridMargin", "Grid marge mag niet 0 zijn.");
            }

            if (LayoutProfileContainerToValidate.ContainerID == 0)
            {
                ar.SetError("ContainerID", "Container ID mag niet 0 zijn.");
            }

            return ar;
        }
    }
}
