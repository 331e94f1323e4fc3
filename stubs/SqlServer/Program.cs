// Stand-in for SQL Server, which can't be had here: a server on 127.0.0.1 that speaks as much
// TDS 7.4 as the project's System.Data.SqlClient uses and hands every statement on to
// PostgreSQL, one PostgreSQL database for each database name, rewriting the project's T-SQL on
// the way (TSqlRewriter). Logins are PostgreSQL roles, checked by PostgreSQL itself.
//   SqlServerStandIn                         serve on the port of settings.json
//   SqlServerStandIn --login NAME PASSWORD   create or reset a login
//   SqlServerStandIn --script DATABASE FILE  run a T-SQL script (batches split at GO lines)
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class Settings
    {
        public int Port { get; set; } = 14330;

        public string PostgreSql { get; set; }

        public string Admin { get; set; }

        public string OwnerRole { get; set; } = "bom_owner";

        public static Settings Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "settings.json");
            var settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(path));
            settings.Port = int.TryParse(Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_PORT"), out int port) ? port : settings.Port;
            return settings;
        }
    }

    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            var settings = Settings.Load();
            if (args.Length == 3 && args[0] == "--login")
            {
                await Databases.CreateLoginAsync(settings, args[1], args[2]);
                return 0;
            }

            if (args.Length == 3 && args[0] == "--script")
            {
                await using var session = await SqlSession.OpenAdminAsync(settings, args[1]);
                foreach (string batch in Regex.Split(await File.ReadAllTextAsync(args[2]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    await session.ExecuteAsync(batch, new List<NpgsqlParameter>(), (_, _) => Task.CompletedTask);
                }

                Console.WriteLine("done: " + args[2]);
                return 0;
            }

            var listener = new TcpListener(IPAddress.Loopback, settings.Port);
            listener.Start();
            Console.WriteLine($"SQL Server stand-in on 127.0.0.1,{settings.Port}");
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => new TdsConnection(client, settings).RunAsync());
            }
        }
    }
}
