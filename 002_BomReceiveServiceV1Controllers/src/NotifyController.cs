using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Annotations;
using BomReceiveService.Swagger.OperationFilters;
using BomReceiveService.V1.Models;
using BomReceiveService.Models;

namespace BomReceiveService.V1.Controllers
{
    /// <summary>
    /// Notify
    /// </summary>  
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class NotifyController : ControllerBase
    {
        private readonly ILogger<NotifyController> _logger;
        private readonly string _savePath;

        public NotifyController(ILogger<NotifyController> logger, IConfiguration configuration)
        {
            _logger = logger;
            // Environment variables in the configured path, such as %TEMP%, are expanded once for
            // each controller instance; a missing setting makes construction fail.
            _savePath = Environment.ExpandEnvironmentVariables(configuration["AppSettings:Notify:SavePath"]);
            _logger.LogInformation("SavePath：" + _savePath);
        }

        /// <summary>
        /// Save Storage
        /// </summary>
        /// <param name="file">Content-Type ⇒ multipart/form-data で送信されるファイル</param>
        /// <response code="201">ファイルの保存に成功</response>
        /// <response code="409">ファイルがすでに存在</response>   
        /// <response code="400">ファイルが添付されていないなどの要求エラー</response>           
        [HttpPost]
        [Produces("application/json")]
        [SwaggerOperationFilter(typeof(FileUploadOperation))]
        [ProducesResponseType(201)] // void処理では、何もないBodyが返り、型を指定できないため、201でも型を指定しない
        [ProducesResponseType(typeof(ErrorDetails), 409)]
        [ProducesResponseType(typeof(ErrorDetails), 400)]
        public async Task<IActionResult> SaveStorage(IFormFile file)
        {
            // 添付ファイルがあるかチェック
            if (file == null)
            {
                _logger.LogInformation("ファイルが添付されていませんでした。");
                return BadRequest(new ErrorDetails { StatusCode = 400, Message = "No file attached." });
            }

            // ファイル名のエンコードをデコード
            var fileName = DecodeFileName(file);

            // 指定の保存先にファイル出力
            var location = new Uri(Path.Combine(_savePath, Path.GetFileName(fileName)));
            _logger.LogInformation($"保存先パス：{location}"); 
            // An existing file is never overwritten; a second upload with the same name gets 409.
            if(System.IO.File.Exists(location.LocalPath))
            {
                _logger.LogWarning("既にファイルが存在しています。");
                return Conflict(new ErrorDetails { StatusCode = 409, Message = "Already Exists." });
            }

            // FileMode.CreateNew fails on a file made since the check above, so a concurrent upload
            // of the same name never overwrites the first.
            using (var fileStream = new FileStream(location.LocalPath, FileMode.CreateNew))
            {
                await file.CopyToAsync(fileStream);
            }

            // The Location header holds the file's local path as a URI, and the response body is
            // empty.
            return await Task.Run(() => Created(location, null)).ConfigureAwait(false);
        }

        /// <summary>
        /// ファイル名のデコード
        /// Content-Type ⇒ multipart/form-data     Content-Disposition ⇒ filename="= " +～ 　で日本語が含まれると、文字化けするので、文字コードの指定でUTF-8にエンコードして送信される。
        /// </summary>
        /// <param name="fromfile">form-dataのfileクラス</param>
        /// <returns>デコードした文字列</returns>
        private string DecodeFileName(IFormFile fromfile)
        {
            // The FileName value comes from the part header; the parser has already removed the
            // quotes that curl puts around it.
            var filename = ContentDispositionHeaderValue.Parse(fromfile.ContentDisposition).FileName;
            _logger.LogInformation("ファイル名：" + filename.ToString());

            // URL-decoding turns percent-encoded UTF-8 back into text, e.g. "%E3%81%82.xml"
            // becomes a one-character Japanese name followed by ".xml"; a literal "+" also becomes
            // a space.
            var decodedFileName = HttpUtility.UrlDecode(filename.ToString());
            _logger.LogInformation("ファイル名(UTF-8デコード後)：" + decodedFileName);

            return decodedFileName;
        }
    }    
}
