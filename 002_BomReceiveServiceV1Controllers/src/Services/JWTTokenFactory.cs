/*
 * Builds the JWT returned to a user, signed with the same Jwt:Key, issuer and audience that the
 * bearer validation in Program checks. GenerateToken puts the user id as "sub", the user name, and
 * one role claim for each role in the store. SigningKey is static so Program can build the
 * validation key without an instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using BomReceiveService.Models;

namespace BomReceiveService.Services
{
    /// <summary>
    /// ユーザーのロールを載せた JWT を、Bearer 認証が検証するのと同じ設定(Jwt:*)で署名して作る。
    /// </summary>
    public class JWTTokenFactory
    {
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly IConfiguration _configuration;

        public JWTTokenFactory(UserManager<ApplicationUser> userManager, IConfiguration configuration)
        {
            _userManager = userManager;
            _configuration = configuration;
        }

        public static SymmetricSecurityKey SigningKey(IConfiguration configuration)
        {
            // Uses the UTF-8 bytes of the configured string as the key, without Base64 decoding,
            // so a 44-character key yields 44 key bytes.
            return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]));
        }

        public async Task<string> GenerateToken(ApplicationUser user)
        {
            var claims = new List<Claim>
            {
                new Claim(JwtRegisteredClaimNames.Sub, user.Id),
                new Claim(ClaimTypes.Name, user.UserName),
            };
            // Roles are read when the token is issued, so a role change only reaches tokens issued
            // afterwards.
            foreach (var role in await _userManager.GetRolesAsync(user))
            {
                claims.Add(new Claim(ClaimTypes.Role, role));
            }

            var descriptor = new SecurityTokenDescriptor
            {
                Issuer = _configuration["Jwt:Issuer"],
                Audience = _configuration["Jwt:Audience"],
                Subject = new ClaimsIdentity(claims),
                Expires = DateTime.UtcNow.AddMinutes(_configuration.GetValue("Jwt:ExpireMinutes", 60)),
                SigningCredentials = new SigningCredentials(SigningKey(_configuration), SecurityAlgorithms.HmacSha256),
            };
            // Returns the signed token in its compact string form.
            return new JsonWebTokenHandler().CreateToken(descriptor);
        }
    }
}
