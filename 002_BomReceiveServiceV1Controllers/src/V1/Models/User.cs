/*
 * A user as returned by the API: id, name and role names.
 */
using System.Collections.Generic;

namespace BomReceiveService.V1.Models
{
    public class User
    {
        public string Id { get; set; }

        public string UserName { get; set; }

        public IList<string> Roles { get; set; }
    }
}
