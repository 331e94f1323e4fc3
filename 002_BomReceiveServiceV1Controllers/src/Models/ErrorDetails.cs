/*
 * Error response body holding the HTTP status code and a message.
 */
namespace BomReceiveService.Models
{
    /// <summary>
    /// エラー応答
    /// </summary>
    public class ErrorDetails
    {
        public int StatusCode { get; set; }

        public string Message { get; set; }
    }
}
