/*
 * Identity's Entity Framework Core context for ApplicationUser and role tables. Program binds it
 * to SQLite through the "Default" connection string and creates its schema at startup.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using BomReceiveService.Models;

namespace BomReceiveService.Data
{
    /// <summary>
    /// ユーザーとロールの保存先 (SQLite ファイル)
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options)
        {
        }
    }
}
