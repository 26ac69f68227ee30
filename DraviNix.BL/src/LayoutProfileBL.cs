/*
 * Validates a layout profile as a tree: the profile check combines the results of its containers,
 * and each container combines the results of its buttons, so one ActionResult carries every error
 * found. It also builds default buttons. It flags active buttons that overlap another active
 * button in the same container. Null container or button lists are skipped during validation.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System.Linq;

namespace DraviNix.BL
{
    public class LayoutProfileBL
    {
        /// <summary>
        /// Only the profile-level result starts as Ok. The nested container and button results are
        /// merged into it through Combine.
        /// </summary>
        public static ActionResult Validate(LayoutProfile LayoutProfileToValidate)
        {
            ActionResult result = new ActionResult() { ActionState = ActionStates.Ok };

            if (string.IsNullOrEmpty(LayoutProfileToValidate.Description))
            {
                result.SetError("Description", "Mag niet leeg zijn");
            }

            if (LayoutProfileToValidate.LayoutProfileContainers != null)
                LayoutProfileToValidate.LayoutProfileContainers.ForEach(lpc => result.Combine(Validate(lpc)));

            return result;
        }

        /// <summary>
        /// A DeleteCOID of 0 is rejected as an unset status. GridSize must be at least 5, so 4
        /// fails and 5 passes. The error text names the container by ID and description so it can
        /// be found among several.
        /// </summary>
        public static ActionResult Validate(LayoutProfileContainer LayoutProfileContainerToValidate)
        {
            ActionResult result = new ActionResult();

            if (LayoutProfileContainerToValidate.DeleteCOID == 0)
                result.SetError("DeleteCOID", $"Status code van container #{LayoutProfileContainerToValidate.ContainerID}-{LayoutProfileContainerToValidate.DescriptionContainer} ongeldig");

            if (string.IsNullOrEmpty(LayoutProfileContainerToValidate.DescriptionContainer)) result.SetError("ContainerDescription", "Mag niet leeg zijn");
            if (LayoutProfileContainerToValidate.GridSize < 5) result.SetError("GridSize", "Gridsize is te klein");

            if (LayoutProfileContainerToValidate.LayoutProfileContainerButtons != null)
                LayoutProfileContainerToValidate.LayoutProfileContainerButtons.ForEach(lpcb => result.Combine(Validate(lpcb)));

            return result;
        }

        /// <summary>
        /// Only buttons whose source is SingleButton must have a ButtonType; buttons from other
        /// sources pass without one. A 0 on either scale fails, for example 2 by 0.
        /// </summary>
        public static ActionResult Validate(LayoutProfileContainerButton LayoutProfileContainerButtonToValidate)
        {
            ActionResult result = new ActionResult();

            if (LayoutProfileContainerButtonToValidate.LayoutProfileContainerButtonSource == (int)DraviNix.GenericData.LayoutProfileContainerButtonSources.SingleButton
                                    && !LayoutProfileContainerButtonToValidate.ButtonType.HasValue)
                result.SetError("ButtonType", "Type is niet ingevuld");

            if (LayoutProfileContainerButtonToValidate.VerticalScale == 0 || LayoutProfileContainerButtonToValidate.HorizontalScale == 0)
                result.SetError("ButtonScale", "Scale parameters mogen niet 0 zijn");

            return result;
        }



        /// <summary>
        /// New buttons start at 2 by 2, live, with no action yet and a library image, so they pass
        /// Validate straight away.
        /// </summary>
        public static LayoutProfileContainerButton CreateButton()
        {
            var button = new LayoutProfileContainerButton { HorizontalScale = 2, VerticalScale = 2, LayoutProfileContainerButtonSource = (int)DraviNix.GenericData.LayoutProfileContainerButtonSources.SingleButton, ImageSource = (int)ImageSources.ButtonDefinition, ButtonType = (int)SalesActions.Undefined };

            button.DeleteCOID = (int)DeleteStates.Active;

            button.ImageSource = (int)DraviNix.GenericData.ImageSources.ButtonDefinition; ;

            return button;
        }

        /// <summary>
        /// Deleted buttons always end up with the flag cleared. An active button is flagged when
        /// any active button in its container reports OverlapsWith for it. Buttons are only
        /// compared within one container, and containers without a button list are skipped.
        /// </summary>
        public static void DetectOverlaps(LayoutProfile layoutProfile)
        {
            foreach (LayoutProfileContainer container in layoutProfile.LayoutProfileContainers)
            {
                if (container.LayoutProfileContainerButtons == null) continue;

                foreach (var button in container.LayoutProfileContainerButtons)
                {
                    button.OverlapsWithOtherButton = button.DeleteCOID == (int)DeleteStates.Active && container.LayoutProfileContainerButtons.Any(x => x.DeleteCOID == (int)DeleteStates.Active && x.OverlapsWith(button));
                }
            }
        }
    }
}
