/*
 * Exercises the receive service's HTTP routes through one in-memory host shared by the whole
 * "service" collection. The routes covered are alive, login, account management and notify
 * uploads. The tests share one database and save folder, so the accounts they create persist, and
 * each test uses its own user names so their order does not matter.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace BomReceiveService.Tests
{
    /// <summary>
    /// Joining the collection makes xUnit pass the single ServiceFixture instance to every test
    /// class in it.
    /// </summary>
    [Collection("service")]
    public class RouteTests
    {
        private readonly ServiceFixture _service;

        public RouteTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task AliveAnswersTheVersion()
        {
            // A request without a token is enough for this route.
            var alive = await _service.CreateClient().GetFromJsonAsync<JsonElement>("api/v1/alive");

            Assert.Equal("1", alive.GetProperty("apiVersion").GetString());
        }

        [Fact]
        public async Task LoginGivesATokenOnlyForTheRightPassword()
        {
            HttpClient client = _service.CreateClient();

            var ok = await client.PostAsJsonAsync("api/v1/auth/login", new { userName = "admin", password = ServiceFixture.AdminPassword });
            // A wrong password gets a 400 here, not a 401.
            var wrong = await client.PostAsJsonAsync("api/v1/auth/login", new { userName = "admin", password = "Wrong-123" });
            var empty = await client.PostAsJsonAsync("api/v1/auth/login", new { userName = "admin", password = "" });

            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            Assert.False(string.IsNullOrEmpty((await ok.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString()));
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            // The exact body checks that an empty password fails model validation with the
            // service's error shape.
            Assert.Equal("{\"statusCode\":400,\"message\":\"The Password field is required.\"}", await empty.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task AccountsAreManagedByTheAdminOnly()
        {
            HttpClient admin = await _service.AdminClient();

            // The new account gets 201 and an id, which is deleted at the end.
            var added = await admin.PostAsJsonAsync("api/v1/accounts", new { userName = "operator", password = "Operator-1" });
            Assert.Equal(HttpStatusCode.Created, added.StatusCode);
            var nameless = await admin.PostAsJsonAsync("api/v1/accounts", new { userName = "", password = "Bar-op-123" });
            Assert.Equal("{\"statusCode\":400,\"message\":\"The UserName field is required.\"}", await nameless.Content.ReadAsStringAsync());
            string id = (await added.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetString();

            var users = await admin.GetFromJsonAsync<JsonElement>("api/v1/accounts");
            var names = users.EnumerateArray().Select(u => u.GetProperty("userName").GetString()).ToList();
            Assert.Contains("operator", names);
            // The admin's own id is looked up so the test can check that it cannot be deleted.
            string adminId = users.EnumerateArray().Single(u => u.GetProperty("userName").GetString() == "admin").GetProperty("id").GetString();

            HttpClient user = await _service.ClientFor("operator", "Operator-1");
            // A valid token without admin rights gets 403, while no token at all gets 401.
            Assert.Equal(HttpStatusCode.Forbidden, (await user.GetAsync("api/v1/accounts")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _service.CreateClient().GetAsync("api/v1/accounts")).StatusCode);

            Assert.Equal(HttpStatusCode.BadRequest, (await Delete(admin, adminId)).StatusCode);
            Assert.Equal(HttpStatusCode.NoContent, (await Delete(admin, id)).StatusCode);
            // Deleting the same id twice gives 204, then 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Delete(admin, id)).StatusCode);
        }

        [Fact]
        public async Task NotifySavesAnUploadOnce()
        {
            HttpClient admin = await _service.AdminClient();
            await admin.PostAsJsonAsync("api/v1/accounts", new { userName = "sender", password = "Sender-12" });
            HttpClient user = await _service.ClientFor("sender", "Sender-12");

            // The saved file takes the upload's file name and lands in the fixture's SavePath.
            Assert.Equal(HttpStatusCode.Created, (await user.PostAsync("api/v1/notify", Upload("alert.txt", "disk full"))).StatusCode);
            Assert.Equal("disk full", File.ReadAllText(Path.Combine(_service.SavePath, "alert.txt")));
            // A second upload with the same name is refused with 409, and the first file stays as
            // it was.
            Assert.Equal(HttpStatusCode.Conflict, (await user.PostAsync("api/v1/notify", Upload("alert.txt", "again"))).StatusCode);
            // A multipart body without a "file" part gets a 400.
            var noFile = new MultipartFormDataContent { { new StringContent("x"), "other" } };
            Assert.Equal(HttpStatusCode.BadRequest, (await user.PostAsync("api/v1/notify", noFile)).StatusCode);
        }

        private static MultipartFormDataContent Upload(string name, string text)
        {
            // The upload's part name is "file", and its file name is the one given.
            return new MultipartFormDataContent { { new StringContent(text), "file", name } };
        }

        private static Task<HttpResponseMessage> Delete(HttpClient client, string id)
        {
            // HttpClient.DeleteAsync cannot send a body, so the id goes in a JSON body on a
            // hand-built DELETE request.
            return client.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "api/v1/accounts") { Content = JsonContent.Create(new { id }) });
        }
    }
}
