/*
 * Response body that reports the API version in use.
 */
namespace BomReceiveService.V1.Models
{
    public class Alive
    {
        public string ApiVersion { get; set; }
    }
}
