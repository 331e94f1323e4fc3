/*
 * Anonymous login that exchanges a user name and password for a JWT. The credentials are first
 * checked with SignInManager. Only when that succeeds is the user record loaded and passed to
 * JWTTokenFactory. The token and the user name are returned in a LoginResponse with a 200.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using BomReceiveService.Extensions;
using BomReceiveService.Helpers;
using BomReceiveService.Models;
using BomReceiveService.Services;    
using BomReceiveService.V1.Models;

namespace BomReceiveService.V1.Controllers
{
    /// <summary>
    /// login
    /// </summary>  
    [ApiController]
    [AllowAnonymous]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class AuthController: ControllerBase
    {
        /// <summary>
        /// JWTTokenFactory builds the token from the loaded user; the claims it contains are
        /// decided there.
        /// </summary>
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly SignInManager<ApplicationUser> _signInManager;
        private readonly JWTTokenFactory _tokenFactory;
        private readonly ILogger<AuthController> _logger;

        public AuthController(UserManager<ApplicationUser> userManager,
                                SignInManager<ApplicationUser> signInManager,
                                JWTTokenFactory tokenFactory,
                                ILogger<AuthController> logger)
        {
            _userManager = userManager;
            _signInManager = signInManager;
            _tokenFactory = tokenFactory;
            _logger = logger;
        }

        /// <summary>
        /// ログイン
        /// </summary>
        /// <param name="model">ログインのリクエスト</param>
        /// <remarks>
        /// ログインのリクエスト
        /// 
        ///     頂いたパラメーターを基にアプリケーション内部でトークンを作成し、正しい情報のトークンを持つ事でアクセスが許可されます。
        /// 
        ///     リクエスト例:
        /// 
        ///         {
        ///         	"userName":"admin",
        ///         	"password":"{パスワード}"
        ///         }
        /// 
        /// </remarks>
        /// <response code="201">ログイン成功</response>
        /// <response code="400">リクエストに不備があるか、ユーザー情報が不正で認証に失敗した</response>
        [HttpPost("Login")]
        [Produces("application/json")]
        [AllowAnonymous] // Login時は認証を回避する
        [ProducesResponseType(typeof(LoginResponse), 201)]
        [ProducesResponseType(typeof( ErrorDetails), 400)]
        public async Task<IActionResult> Login([FromBody] LoginRequest model)
        {
            if(!ModelState.IsValid)
            {
                // ErrorString(",") joins all validation messages with commas for both the log and
                // the 400 body.
                var errorString = ModelState.ErrorString(",");
                _logger.LogWarning(errorString);
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = errorString});
            }

            // The two false arguments mean no persistent sign-in is requested and failed attempts
            // do not count toward lockout.
            var signInResult = await _signInManager.PasswordSignInAsync(model.UserName, model.Password, false, false);
            // A wrong password and an unknown user name get the same 400 message.
            if(!signInResult.Succeeded)
            {
                _logger.LogWarning("ユーザー：" + model.UserName + "がログインに失敗しました。");
                return new CustomJsonResult(System.Net.HttpStatusCode.BadRequest, new ErrorDetails { StatusCode = 400, Message = "User name or password is incorrect."});
            }

            // The full user entity is fetched because the token factory needs it, not just the
            // name from the request.
            var user = await _userManager.FindByNameAsync(model.UserName);
            _logger.LogInformation("ユーザー：" + model.UserName + "のトークンを作成します。");
            var token = await _tokenFactory.GenerateToken(user);
            _logger.LogInformation($"ユーザー：{model.UserName}のトークンを作成しました。");

            // UserName repeats the value from the request, not the stored name.
            var response = new LoginResponse { Token = token, UserName = model.UserName};
            return new CustomJsonResult(System.Net.HttpStatusCode.OK, response);
        }
    }
}
