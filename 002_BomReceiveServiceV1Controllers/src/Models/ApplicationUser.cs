using Microsoft.AspNetCore.Identity;

namespace BomReceiveService.Models
{
    /// <summary>
    /// サービスのユーザー
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
    }
}
