/*
 * Role names: seeding creates both, and the "Admin" policy requires Admin.
 */
namespace BomReceiveService.Models
{
    /// <summary>
    /// ロール名
    /// </summary>
    public static class Roles
    {
        public const string User = "User";

        public const string Admin = "Admin";
    }
}
