/*
 * Starts the web service. It makes sure a JWT signing key and the notify save folder exist, then
 * registers SQLite-backed Identity, JWT bearer authentication, an Admin-role policy, versioned
 * controllers and Swagger. It seeds roles and the admin user before serving requests. The bearer
 * validator and JWTTokenFactory both read the signing key from configuration, so the key must be
 * in place before either is built.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using BomReceiveService.Data;
using BomReceiveService.Models;
using BomReceiveService.Services;

namespace BomReceiveService
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var configuration = builder.Configuration;
            // Without a configured key, tokens are signed with a key of this run only.
            if (string.IsNullOrEmpty(configuration["Jwt:Key"]))
            {
                // 32 random bytes become a 44-character Base64 string; SigningKey uses that
                // string's UTF-8 bytes, so the HMAC key is 44 bytes long.
                configuration["Jwt:Key"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            }

            // Environment variables such as %TEMP% in AppSettings:Notify:SavePath are expanded
            // before the folder is created; CreateDirectory leaves an existing folder as it is.
            Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(configuration["AppSettings:Notify:SavePath"]));

            builder.Services.AddDbContext<ApplicationDbContext>(options => options.UseSqlite(configuration.GetConnectionString("Default")));
            // Users and roles are stored through ApplicationDbContext; the default token providers
            // supply tokens such as those for password reset.
            builder.Services.AddIdentity<ApplicationUser, IdentityRole>()
                .AddEntityFrameworkStores<ApplicationDbContext>()
                .AddDefaultTokenProviders();
            builder.Services.AddAuthentication()
                .AddJwtBearer("Bearer", options =>
                {
                    // A token is accepted only when its issuer, audience and signature match what
                    // JWTTokenFactory signs with, since both read the same Jwt:* keys.
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidIssuer = configuration["Jwt:Issuer"],
                        ValidAudience = configuration["Jwt:Audience"],
                        IssuerSigningKey = JWTTokenFactory.SigningKey(configuration),
                    };
                });
            // The "Admin" policy needs a role claim of Admin, which GenerateToken adds from the
            // user's stored roles.
            builder.Services.AddAuthorization(options => options.AddPolicy("Admin", policy => policy.RequireRole(Roles.Admin)));
            builder.Services.AddScoped<JWTTokenFactory>();
            // The controllers answer invalid input themselves, with ErrorDetails; [ApiController]'s
            // automatic 400 would answer first.
            builder.Services.AddControllers().ConfigureApiBehaviorOptions(options => options.SuppressModelStateInvalidFilter = true);
            // Makes 1.0 the default API version; AddMvc connects versioning to the controllers.
            builder.Services.AddApiVersioning(options => options.DefaultApiVersion = new ApiVersion(1, 0)).AddMvc();
            builder.Services.AddSwaggerGen(options => options.EnableAnnotations());

            var app = builder.Build();
            // Seeding runs before the pipeline starts, so the roles and the admin user exist
            // before the first request.
            await SeedAsync(app.Services, configuration, app.Logger);

            app.UseSwagger();
            app.UseSwaggerUI();
            // Authentication has to run before authorization so that the token's claims are on the
            // user when policies are checked.
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllers();
            await app.RunAsync();
        }

        /// <summary>
        /// Creates the database, the Admin and User roles, and the "admin" user with the first
        /// password from AppSettings:AdminInitialPassword, each only when absent.
        /// </summary>
        private static async Task SeedAsync(IServiceProvider services, IConfiguration configuration, ILogger logger)
        {
            // The context and the managers are scoped services, so they are resolved from a scope
            // that is disposed when seeding ends.
            using var scope = services.CreateScope();
            // Creates the SQLite database and its tables when the database is missing, and leaves
            // an existing database unchanged.
            scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.EnsureCreated();

            var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<IdentityRole>>();
            foreach (var role in new[] { Roles.Admin, Roles.User })
            {
                if (!await roleManager.RoleExistsAsync(role))
                {
                    await roleManager.CreateAsync(new IdentityRole(role));
                }
            }

            var userManager = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            // Once an admin user exists, later changes to AppSettings:AdminInitialPassword have no
            // effect.
            if (await userManager.FindByNameAsync("admin") != null)
            {
                return;
            }

            var password = configuration["AppSettings:AdminInitialPassword"];
            if (string.IsNullOrEmpty(password))
            {
                logger.LogWarning("AppSettings:AdminInitialPassword is not set; the admin user is not created.");
                return;
            }

            var admin = new ApplicationUser { UserName = "admin" };
            // CreateAsync applies Identity's password rules; a password that fails them creates no
            // user and leads to the error log below.
            var result = await userManager.CreateAsync(admin, password);
            if (result.Succeeded)
            {
                await userManager.AddToRoleAsync(admin, Roles.Admin);
            }
            else
            {
                logger.LogError("The admin user could not be created: {0}", string.Join(",", result.Errors));
            }
        }
    }
}
