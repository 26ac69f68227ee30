using DraviNix.Data;
using System.Linq;

namespace DraviNix.BL
{
    public class UserBL
    {
        /// <summary>
        /// A user without a password hash accepts only an empty password.
        /// </summary>
        public static bool CheckPassword(string password, User user)
        {
            if (user == null)
                return false;
            if (string.IsNullOrEmpty(user.PasswordHash))
                return string.IsNullOrEmpty(password);
            return Security.GetPasswordHash(password ?? "") == user.PasswordHash;
        }

        /// <summary>
        /// The FDM signs every event with the INSZ or BIS number of a user, so the till needs at
        /// least one such user, and users only come from the master by a synchronisation.
        /// </summary>
        public static bool CheckTechnician(DraviNixContext localContext)
        {
            return localContext.Users.Any(u => (u.InszNumber != null && u.InszNumber != "") || (u.BisNumber != null && u.BisNumber != ""));
        }
    }
}
