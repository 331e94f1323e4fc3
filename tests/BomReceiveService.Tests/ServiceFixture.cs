/*
 * Starts the service's real host in memory, pointed at a database and save folder inside a fresh
 * temporary folder, and hands out HttpClients that carry a login token.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace BomReceiveService.Tests
{
    /// <summary>The real host on a database and a save folder of this test run.</summary>
    public class ServiceFixture : WebApplicationFactory<Program>
    {
        public const string AdminPassword = "Admin-Test-1";

        /// <summary>
        /// The GUID makes each fixture's folder unique, so the database and uploads from earlier
        /// runs are never seen.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "bom-receive-" + Guid.NewGuid().ToString("N"));

        public string SavePath => Path.Combine(Folder, "notify");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // These settings replace the host's configuration values for the connection string,
            // notify save path and initial admin password.
            builder.UseSetting("ConnectionStrings:Default", "Data Source=" + Path.Combine(Folder, "users.db"));
            builder.UseSetting("AppSettings:Notify:SavePath", SavePath);
            builder.UseSetting("AppSettings:AdminInitialPassword", AdminPassword);
            // The folder is created before the host starts, so the database file has a folder to
            // go in.
            Directory.CreateDirectory(Folder);
        }

        public async Task<HttpClient> ClientFor(string userName, string password)
        {
            HttpClient client = CreateClient();
            var response = await client.PostAsJsonAsync("api/v1/auth/login", new { userName, password });
            // Throws if the login fails, so a test never goes on with a client that has no token.
            response.EnsureSuccessStatusCode();
            string token = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString();
            // Every later request from this client carries the token as a Bearer header.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        public Task<HttpClient> AdminClient() => ClientFor("admin", AdminPassword);
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
