/*
 * Checks an item for a non-empty ItemCode and Description1 and returns an ActionResult holding one
 * field error for each field that is null or empty.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL
{
    public class ItemBL
    {
        public static ActionResult Validate(IItem SelectedItem)
        {
            ActionResult res = new ActionResult();

            if (string.IsNullOrEmpty(SelectedItem.ItemCode))
                res.SetError(nameof(IItem.ItemCode), "Mag niet leeg zijn");

            if (string.IsNullOrEmpty(SelectedItem.Description1))
                res.SetError(nameof(IItem.Description1), "Mag niet leeg zijn");

            return res;
        }
    }
}
