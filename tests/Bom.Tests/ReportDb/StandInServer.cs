/*
 * Starts one process from stubs/SqlServer for the whole test run and gives tests its address and a
 * single-value query helper. The first read of Server, under a lock, drops and recreates the
 * bom_report and bom6_archive databases. It then adds both logins, runs the schema and archive
 * data scripts, launches the server on a free loopback port and waits until it accepts
 * connections. Later reads only return the address. Scalar uses the report login for bom_report
 * and the archive login for any other database.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Bom.Tests.ReportDb
{
    /// <summary>
    /// The SQL Server stand-in of stubs/SqlServer on a free port, over fresh bom_report and
    /// bom6_archive databases made from 006's schema scripts. PostgreSQL runs as .ci/run starts it.
    /// </summary>
    public static class StandInServer
    {
        public const string ReportUser = "bomreportmgruser", ReportPassword = "report";
        public const string ArchiveUser = "bom6archivemgruser", ArchivePassword = "archive";
        private static readonly object Gate = new object();
        private static Process server;

        public static int Port { get; private set; }

        public static string Server
        {
            get
            {
                // The lock makes tests that run at the same time wait for the one Start. Start has
                // set server by the time it returns, so the server is started once.
                lock (Gate)
                {
                    if (server == null)
                    {
                        Start();
                    }

                    return "127.0.0.1," + Port;
                }
            }
        }

        private static string Bin => Path.Combine(TestEnvironment.RepoRoot, "stubs", "SqlServer", "bin", "Debug", "net10.0");

        private static void Start()
        {
            string sql = Path.Combine(TestEnvironment.RepoRoot, "006_ReportETLConfigure", "Sql");
            Run("dropdb", "--force --if-exists bom_report");
            Run("dropdb", "--force --if-exists bom6_archive");
            Run("dotnet", $"SqlServerStandIn.dll --login {ReportUser} {ReportPassword}");
            Run("dotnet", $"SqlServerStandIn.dll --login {ArchiveUser} {ArchivePassword}");
            Run("dotnet", "SqlServerStandIn.dll --script bom_report \"" + Path.Combine(sql, "ReportSchema.sql") + "\"");
            Run("dotnet", "SqlServerStandIn.dll --script bom6_archive \"" + Path.Combine(sql, "ArchiveSchema.sql") + "\"");
            Run("dotnet", "SqlServerStandIn.dll --script bom6_archive \"" + Path.Combine(TestEnvironment.RepoRoot, "tests", "Bom.Tests", "ReportDb", "ArchiveData.sql") + "\"");

            // Binding to port 0 lets the operating system pick a free port. The listener is
            // stopped again so the server process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("dotnet", "SqlServerStandIn.dll") { WorkingDirectory = Bin, UseShellExecute = false };
            info.EnvironmentVariables["SQLSERVER_STANDIN_PORT"] = Port.ToString();
            server = Process.Start(info);
            // Kills the server process when the test process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            // Polls up to 100 times, 100 ms apart, which is about 10 seconds. If the port never
            // opens, Start still returns without throwing.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static void Run(string program, string arguments)
        {
            // Each setup step runs from the server's bin folder and is awaited. A non-zero exit
            // code throws with the command line in the message, which ends Start.
            using (Process p = Process.Start(new ProcessStartInfo(program, arguments) { WorkingDirectory = Bin, UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " " + arguments + " exited " + p.ExitCode);
                }
            }
        }

        /// <summary>One value read through SqlClient and the stand-in.</summary>
        public static object Scalar(string database, string sql)
        {
            // Any database name other than bom_report gets the archive login.
            string user = database == "bom_report" ? ReportUser : ArchiveUser;
            string pass = database == "bom_report" ? ReportPassword : ArchivePassword;
            // Pooling=no makes every call open a fresh connection.
            using (var conn = new SqlConnection($"Server={Server};User ID={user};Pwd={pass};Database={database};Pooling=no"))
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
