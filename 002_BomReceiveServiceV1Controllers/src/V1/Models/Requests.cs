/*
 * Request and response bodies for adding, deleting and logging in users. [Required] failures land
 * in ModelState, which Program leaves to the controllers instead of the automatic 400.
 */
using System.ComponentModel.DataAnnotations;

namespace BomReceiveService.V1.Models
{
    public class AddUserRequest
    {
        [Required]
        public string UserName { get; set; }

        [Required]
        public string Password { get; set; }
    }

    public class LoginRequest
    {
        [Required]
        public string UserName { get; set; }

        [Required]
        public string Password { get; set; }
    }

    public class DeleteUserRequest
    {
        [Required]
        public string Id { get; set; }
    }

    public class LoginResponse
    {
        public string Token { get; set; }

        public string UserName { get; set; }
    }
}
