/*
 * Permission entry holding only an id and a form name.
 */
namespace DraviNix.MasterData
{
    public partial class Permission
    {
        public int PermissionId { get; set; }
        public string FormName { get; set; }
    }
}
