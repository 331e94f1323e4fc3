/*
 * Admin-only, Bearer-authenticated endpoints that create, list and delete ASP.NET Identity users
 * through UserManager. Each action turns Identity results into a CustomJsonResult that carries
 * either a User projection (Id, user name and role names read from the store) or an ErrorDetails
 * holding a status code and message. Creating a user takes two steps: the account is created with
 * its password, then it is put in the Roles.User role. Deleting a user looks the account up by id
 * and refuses the account whose user name is "admin".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using BomReceiveService.Extensions;
using BomReceiveService.Helpers;
using BomReceiveService.Models;
using BomReceiveService.V1.Models;

namespace BomReceiveService.V1.Controllers
{
    /// <summary>
    /// ユーザー管理
    /// </summary>  
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Authorize(Policy = "Admin")]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class AccountsController: ControllerBase
    {
        /// <summary>
        /// UserManager does all the storage work here: creating, finding, deleting and role
        /// lookups.
        /// </summary>
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly SignInManager<ApplicationUser> _signInManager;
        private readonly ILogger<AccountsController> _logger;

        /// <summary>
        /// コンストラクタ
        /// </summary>  
        public AccountsController(UserManager<ApplicationUser> userManager,
                                    SignInManager<ApplicationUser> signInManager,
                                    ILogger<AccountsController> logger)
        {
            _userManager = userManager;
            _signInManager = signInManager;
            _logger = logger;
        }

        /// <summary>
        /// ユーザーの登録
        /// </summary>
        /// <remarks>
        /// 新規ユーザーを登録します。
        /// 
        /// リクエスト例：
        /// 
        ///     {
        ///        "userName":"user",
        ///        "password":"User-123"
        ///     }
        /// </remarks>
        /// <response code="201">ユーザー登録成功</response>
        /// <response code="400">ユーザー登録でエラー</response>
        [HttpPost]
        [Produces("application/json")]
        [ProducesResponseType(typeof(User), 201)]
        [ProducesResponseType(typeof(ErrorDetails), 400)]
        public async Task<IActionResult> AddUser([FromBody] AddUserRequest model)
        {
            if(!ModelState.IsValid)
            {
                // Flattens every message from every ModelState entry into one comma-separated
                // string. For example, the errors "A" and "B" become "A,B", which is both logged
                // and returned as the 400 message.
                var errorString = ModelState.SelectMany(x => x.Value.Errors.Select(z => z.ErrorMessage)).Join(",");
                _logger.LogWarning(errorString);
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = errorString});
            }

            // Only UserName is set here. The password goes to CreateAsync separately, and Identity
            // checks it against its password rules and stores it as a hash.
            var newUser = new ApplicationUser
            {
                UserName = model.UserName,
            };

            // A failed create, such as a duplicate name or a password that breaks the rules, skips
            // the role step and falls through to the 400 at the end of the method.
            var createResult = await _userManager.CreateAsync(newUser, model.Password);
            if (createResult.Succeeded) 
            {
                // Reloads the stored account by name, so the role assignment and the response use
                // the persisted record and its Id.
                var current = await _userManager.FindByNameAsync(model.UserName);
                // Every account created through this endpoint gets Roles.User. No other role can
                // be chosen here.
                var roleResult = await _userManager.AddToRoleAsync(current, Roles.User);
                if(!roleResult.Succeeded) 
                {
                    _logger.LogWarning("ロール情報の取得に失敗しました。\r\n{0}",
                        string.Join("\r\n", roleResult.Errors.Select(error => error.Code + "：" + error.Description).ToArray()));

                    // Copies the role errors into ModelState so that ErrorString(",") formats them
                    // the same way as validation messages.
                    foreach (var err in roleResult.Errors)
                    {
                        ModelState.AddModelError(string.Empty, err.Description);
                    }
                    return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = ModelState.ErrorString(",")});
                }

                // Roles are read back from the store rather than assumed, so the 201 body shows
                // what was actually saved.
                var user = new User {Id=current.Id, UserName=current.UserName, Roles = await _userManager.GetRolesAsync(current)};
                return new CustomJsonResult(System.Net.HttpStatusCode.Created, user);
            }
            // All Identity error descriptions are joined with commas, both in the log and in the
            // client message.
            _logger.LogWarning("ユーザー追加に失敗しました。\r\n{0}", createResult.Errors.ErrorString(","));
            return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = createResult.Errors.ErrorString(",")});
        }

        /// <summary>
        /// ユーザー一覧の取得
        /// </summary>
        /// <returns>ユーザーリスト</returns>
        [HttpGet]
        [Produces("application/json")]
        [ProducesResponseType(typeof(List<User>), 200)]
        public async Task<IActionResult> GetUsers()
        {
            // With no users stored, the result is an empty list and a 200.
            var users = new List<User>();
            // ToList loads every user before the loop, so the user query is finished before
            // GetRolesAsync runs its own role lookup for each user.
            foreach(var user in _userManager.Users.ToList())
            {
                users.Add(new User {Id=user.Id, UserName=user.UserName, Roles = await _userManager.GetRolesAsync(user)});
            }
            return new CustomJsonResult(System.Net.HttpStatusCode.OK, users);
        }


        /// <summary>
        /// ユーザーの削除
        /// </summary>
        /// <param name="request">ユーザーIDが含まれたリクエストクラス</param>
        /// <remarks>
        /// ユーザーを削除します。
        /// adminユーザーを削除することは出来ません。
        /// 
        /// リクエスト例：
        /// 
        ///     {
        ///        "id":"{ユーザーID}"
        ///     }
        /// </remarks>
        /// <response code="204">ユーザー削除成功</response>
        /// <response code="404">IDに一致するユーザーが存在しない</response>
        /// <response code="400">ユーザー削除でエラー</response>
        [HttpDelete]
        [Produces("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ErrorDetails), 404)]
        [ProducesResponseType(typeof(ErrorDetails), 400)]
        public async Task<IActionResult> DeleteUser(DeleteUserRequest request)
        {
            // validationチェック
            if(!ModelState.IsValid)
            {
                // Uses the same flattening as AddUser: all validation messages joined with commas.
                _logger.LogError($"要求のvalidationに失敗しました。{ModelState.SelectMany(x => x.Value.Errors.Select(z => z.ErrorMessage)).Join(",")}");
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = ModelState.SelectMany(x => x.Value.Errors.Select(z => z.ErrorMessage)).Join(",")});
            }

            // 削除対象のユーザーを検索する
            var user = await _userManager.FindByIdAsync(request.Id);
            // An id that matches no account gives a 404 and leaves the store unchanged.
            if(user == null)
            {
                _logger.LogWarning("ID(" + request.Id + ")に一致するユーザーが存在しません。");
                return new CustomJsonResult(System.Net.HttpStatusCode.NotFound, new ErrorDetails { StatusCode = 404, Message = "There is no user corresponding to the ID."});
            }

            // adminユーザーの削除を防止
            var admin = await _userManager.FindByNameAsync("admin");
            // The protected account is found by the fixed name "admin" on every request. If it is
            // missing, the request is refused with a 400 before anything is deleted.
            if(admin == null)
            {
                _logger.LogError("adminユーザーの取得に失敗しました。");
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = "There is no user corresponding to the ID."});
            }
            // Compares Ids rather than names, so the check depends on the record found above.
            if (admin.Id == user.Id)
            {
                _logger.LogInformation("adminユーザーなので削除しませんでした。");
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = "The user cannot be deleted."});
            }

            // ユーザー削除
            var result = await _userManager.DeleteAsync(user);
            if (!result.Succeeded)
            {
                // The full Identity errors go only to the log; the client gets the generic "Delete
                // failed.".
                _logger.LogError($"ユーザー：{user.UserName}({user.Id})の削除に失敗しました。\r\n{result.Errors.ErrorString(",")}");
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = "Delete failed."});
            }

            _logger.LogInformation($"ユーザー：{user.UserName}({user.Id})の削除に成功しました。");
            // A 204 response with a null body.
            return new CustomJsonResult(System.Net.HttpStatusCode.NoContent,null);
        }
    }
}
