/*
 * JSON result with an explicit HTTP status code. When Value is null, only the status code is set
 * and no body is written, so a 404 can carry no content. Otherwise JsonResult serializes the value
 * as usual.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace BomReceiveService.Helpers
{
    /// <summary>
    /// 指定のステータスコードで返す JSON 結果。値が null のときは本文を書かない。
    /// </summary>
    public class CustomJsonResult : JsonResult
    {
        public CustomJsonResult(HttpStatusCode statusCode, object value)
            : base(value)
        {
            StatusCode = (int)statusCode;
        }

        public override Task ExecuteResultAsync(ActionContext context)
        {
            if (Value == null)
            {
                context.HttpContext.Response.StatusCode = StatusCode.Value;
                return Task.CompletedTask;
            }

            return base.ExecuteResultAsync(context);
        }
    }
}
