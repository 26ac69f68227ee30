/*
 * Validates, creates and soft-deletes roles. Validate sets IsSucces only when no error was added.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class RoleBL
    {
        public static ActionResult Validate(Role SelectedRole)
        {
            var result = new ActionResult();
            if (string.IsNullOrEmpty(SelectedRole.Description))
                result.SetError("Description", "Omschrijving moet ingevuld zijn");
            if (!result.HasErrors)
                result.IsSucces = true;
            return result;
        }

        public static Role New()
        {
            var role = new Role() { DeleteCOID = (int)DeleteStates.Active };
            return role;
        }

        /// <summary>
        /// The role is attached to a new short-lived context so that setting IsDeleted is saved as
        /// an update to the existing row; the role must already have its key.
        /// </summary>
        public static void Delete(Role SelectedRole)
        {
            using (var db = new DraviNix.MasterData.DraviNixMasterContext())
            {
                db.Roles.Attach(SelectedRole);
                SelectedRole.IsDeleted = true;
                db.SaveChanges();
            }
        }
    }
}
