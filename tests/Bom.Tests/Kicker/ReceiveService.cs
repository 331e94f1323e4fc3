/*
 * Starts the receive service as a child dotnet process on a free loopback port, waits until an
 * admin login returns a token, and kills the process on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace Bom.Tests.Kicker
{
    /// <summary>Part 002's service, started from its build output on a free localhost port.</summary>
    public sealed class ReceiveService : IDisposable
    {
        /// <summary>
        /// The admin initial password handed to the service and then used to log in.
        /// </summary>
        private const string AdminPassword = "Admin-Test-1";
        private readonly Process _process;

        public ReceiveService()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so the
            // service can bind to that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string folder = TestEnvironment.NewFolder("receive");
            SavePath = Path.Combine(folder, "notify");
            string bin = Path.Combine(TestEnvironment.RepoRoot, "002_BomReceiveServiceV1Controllers", "bin", "Debug", "net10.0");
            var info = new ProcessStartInfo("dotnet", $"BomReceiveService.dll --urls https://localhost:{Port}")
            {
                WorkingDirectory = bin,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Double underscores in environment variable names map to nested configuration keys,
            // setting the admin password, the notify save folder and a SQLite database inside the
            // test folder.
            info.EnvironmentVariables["AppSettings__AdminInitialPassword"] = AdminPassword;
            info.EnvironmentVariables["AppSettings__Notify__SavePath"] = SavePath;
            info.EnvironmentVariables["ConnectionStrings__Default"] = "Data Source=" + Path.Combine(folder, "users.db");
            _process = Process.Start(info);
            // Redirected output is read and thrown away so that the child's output pipe never
            // fills up.
            _process.OutputDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();

            // Logs in every 500 ms, up to 60 times, which is about 30 seconds; if the service
            // never answers, Token stays null.
            for (int i = 0; i < 60 && Token == null; i++)
            {
                Thread.Sleep(500);
                // curl runs silently with -s and skips certificate checks with -k, posting the
                // admin credentials as JSON.
                string login = Curl($"-sk -X POST https://localhost:{Port}/api/v1/auth/login -H \"Content-Type: application/json\" -d \"{{\\\"userName\\\":\\\"admin\\\",\\\"password\\\":\\\"{AdminPassword}\\\"}}\"");
                // The token is cut from the raw JSON reply with a regex, and a reply without one
                // leaves Token null.
                Match token = Regex.Match(login, "\"token\":\"([^\"]+)\"");
                Token = token.Success ? token.Groups[1].Value : null;
            }
        }

        public int Port { get; }

        public string SavePath { get; }

        public string Token { get; }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }

        private static string Curl(string arguments)
        {
            using (Process curl = Process.Start(new ProcessStartInfo("curl", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Standard output is read to the end before waiting for exit.
                string output = curl.StandardOutput.ReadToEnd();
                curl.WaitForExit();
                return output;
            }
        }
    }
}
