/*
 * Describes a user with an id, a stored password hash and a read-only full name.
 */
namespace DraviNix.GenericData
{
    public interface IUser
    {
        int UserId { get; set; }
        string PasswordHash { get; set; }
        string FullName { get; }
    }
}
