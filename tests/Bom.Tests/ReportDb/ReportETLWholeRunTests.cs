/*
 * Runs the whole report ETL through its entry point against the StandInServer databases and checks
 * what it writes to bom_report. Most tests follow the same order. Wipe empties the report
 * database. AddInstance3 may add archive rows for instance 3. Configure writes a configuration
 * built from the shipped sample. BfdRoot.RunReportETL runs the ETL, and Count reads back row
 * counts. The archive and report databases are shared by every test. Because the class implements
 * IDisposable, xUnit calls Dispose after each test, and Dispose deletes instance 3's archive rows
 * again.
 */
using System;
using System.IO;
using System.Linq;
using Bom.Tests.ReportETL;
using ReportETLConfigure.DB;
using Xunit;

namespace Bom.Tests.ReportDb
{
    public class ReportETLWholeRunTests : IDisposable
    {
        /// <summary>
        /// Midnight on the first day of the current month, taken from the local clock when the
        /// class is first used. It places archive values in the month that is still open.
        /// </summary>
        private static readonly DateTime ThisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

        /// <summary>The sample configuration (the archive's CPU and ping monitors, and any targets given) on the stand-in.</summary>
        private static void Configure(string baseMonth, string excluded = null, string targets = "")
        {
            // The sample is pointed at the StandInServer address and its base month is set. Any
            // target XML is added just before the closing Extraction tag, so the targets end up
            // inside Extraction. If the sample lacks one of the replaced texts, that step leaves
            // it unchanged.
            string config = BfdRoot.SampleConfiguration()
                .Replace("127.0.0.1,14330", StandInServer.Server)
                .Replace("<Month>1</Month>", "<Month>" + baseMonth + "</Month>")
                .Replace("</Extraction>", targets + "</Extraction>");
            // excluded is an instance_setup_id. When it is given, an ExclusBomInstances target
            // holding it is appended inside Transformation, so Configure("1", "2") keeps instance
            // 2 out of the run.
            if (excluded != null)
            {
                config = config.Replace("</Transformation>", "<Targets><Meta>ExclusBomInstances</Meta><Target>" + excluded + "</Target></Targets></Transformation>");
            }

            BfdRoot.UseConfiguration(config);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null result (no rows) into 0, but a SQL NULL (DBNull) makes it
        /// throw.
        /// </summary>
        private static int Count(string sql) => Convert.ToInt32(StandInServer.Scalar("bom_report", sql));

        /// <summary>
        /// Gives the table-name suffix of a month; February 2026 gives 202602.
        /// </summary>
        private static string Month(DateTime month) => month.ToString("yyyyMM");

        /// <summary>A third instance whose monitors these tests add to the archive; Dispose takes it out again.</summary>
        private static void AddInstance3(string monitor, string type, string objectName, DateTime first, params string[] values)
        {
            // The instance 3 row is inserted on every call, so each test calls this once. All
            // values are written into the SQL text as given.
            StandInServer.Scalar("bom6_archive", "INSERT INTO dbo.t_instance_setup VALUES (3, 20100, 'Linux', 'agent-3', 'HOST3', 'host3.example.local', 'host three')");
            StandInServer.Scalar("bom6_archive", "INSERT INTO dbo.t_watch_setup VALUES (" + monitor + ", 3, 'Default', 'M" + monitor + "', '" + type + "', '" + objectName + "', '', '', '', '')");
            // Writes one archive row per value, each an hour after the previous one. Three values
            // from 2026-02-02 00:00 get the times 00:00, 01:00 and 02:00.
            for (int i = 0; i < values.Length; i++)
            {
                StandInServer.Scalar("bom6_archive", "INSERT INTO dbo.t_watch_data VALUES (3, " + monitor + ", '" + first.AddHours(i).ToString("yyyy-MM-dd HH:mm:ss") + "', '" + values[i] + "')");
            }
        }

        public void Dispose()
        {
            // The list order is the delete order, so t_instance_setup is cleared after the tables
            // that also carry instance 3's rows.
            foreach (string table in new[] { "t_watch_data", "t_watch_setup", "t_sysinfo", "t_instance_setup" })
            {
                StandInServer.Scalar("bom6_archive", "DELETE FROM dbo." + table + " WHERE instance_setup_id = 3");
            }
        }

        /// <summary>
        /// A new Bom6Report for bom_report on the StandInServer, which logs in as ReportUser.
        /// </summary>
        private static Bom6Report Report() => new Bom6Report(DateTime.Now, StandInServer.Server, "bom_report", false, StandInServer.ReportUser, StandInServer.ReportPassword, 10, 1, 100, 100, false, 10, 0);

        /// <summary>Empties the report database, as a first run finds it.</summary>
        private static void Wipe()
        {
            // Open(false) is paired with Close(false). If InitializeDB fails, the assert message
            // is the report's LastErrorMsg.
            Bom6Report report = Report();
            Assert.True(report.Open(false));
            Assert.True(report.InitializeDB(), report.LastErrorMsg);
            report.Close(false);
        }

        [Fact]
        public void AWholeRunLoadsTheArchiveAndAChangedConfigurationRebuilds()
        {
            Wipe();
            Configure("1");
            // Lists the dated log files before the run, so the comparison afterwards shows that a
            // run returning 0 adds no ReportETL_2*.log file.
            string[] logs = Directory.GetFiles(BfdRoot.LogsDir, "ReportETL_2*.log");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(logs, Directory.GetFiles(BfdRoot.LogsDir, "ReportETL_2*.log"));
            // Two instances, each with an hourly value for every hour of January, account for the
            // 2 * 31 * 24 rows per January table.
            Assert.Equal(2, Count("SELECT count(*) FROM dbo.t_instance"));
            // Hourly values of January, sampled at the configured 60 minutes, for both instances.
            Assert.Equal(2 * 31 * 24, Count("SELECT count(*) FROM dbo.t_PerfCounter_202601"));
            Assert.Equal(2 * 31 * 24, Count("SELECT count(*) FROM dbo.t_Ping_202601"));
            // In LIKE, [_] matches a literal underscore, so only summary rows for tables whose
            // names end in _202601 are counted.
            Assert.Equal(4, Count("SELECT count(*) FROM dbo.t_summary_report_data WHERE table_name LIKE 't[_]%[_]202601'"));
            Assert.Equal(4, Count("SELECT count(*) FROM dbo.t_inventory_202601"));
            Assert.Equal(12, Count("SELECT count(*) FROM sysobjects WHERE xtype = 'V' AND name LIKE 'v[_]%[_]202601'"));
            Assert.True(Count("SELECT count(*) FROM dbo.t_collect_terms") > 1);

            // Moving the base month to 2 puts January outside the kept terms, so the second run
            // must drop every January object and term.
            Configure("2");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(0, Count("SELECT count(*) FROM sysobjects WHERE name LIKE '%[_]202601'"));
            // The January term is gone and the terms start with February.
            Assert.Equal(1, Count("SELECT count(*) FROM dbo.t_collect_terms WHERE minimum_time < '2026-03-01'"));
        }

        [Fact]
        public void AConfigurationWithoutTransformationLoadsAtTheDefaultInterval()
        {
            Wipe();
            Configure("1");
            // Removes the whole Transformation element from the file Configure just wrote.
            // Singleline lets the match cross line breaks.
            BfdRoot.UseConfiguration(System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(BfdRoot.ConfFile), "<Transformation>.*</Transformation>", string.Empty, System.Text.RegularExpressions.RegexOptions.Singleline));
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.True(Count("SELECT count(*) FROM dbo.t_PerfCounter_202601") > 0);
        }

        [Fact]
        public void AnExcludedInstanceGetsNoRows()
        {
            Wipe();
            // Instance 2 is excluded, so only instance 1's 31 * 24 January hours should load.
            Configure("1", "2");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(31 * 24, Count("SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 1"));
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 2"));
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_instance WHERE instance_setup_id = 2"));
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_inventory_202601 WHERE instance_setup_id = 2"));
        }

        [Fact]
        public void ARunWhileAnotherHoldsTheDatabaseIsRefused()
        {
            // The database is not wiped here. holder takes it with Open(true), so the run is
            // expected to end with -100. The finally block releases the database even if the
            // assert fails.
            Configure("1");
            Bom6Report holder = Report();
            Assert.True(holder.Open(true), holder.LastErrorMsg);
            try
            {
                Assert.Equal(-100, BfdRoot.RunReportETL());
            }
            finally
            {
                holder.Close(true);
            }
        }

        [Fact]
        public void AnInstanceWhoseValuesBeginAfterTheBaseMonthLoadsFromItsFirstMonth()
        {
            Wipe();
            // Instance 3's three values begin on 2 February, after base month 1, so January's
            // table gets none of them and February's gets all three.
            AddInstance3("31", "Perf", @"\Processor(_Total)\% Processor Time", new DateTime(2026, 2, 2), "10", "20", "30");
            Configure("1");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 3"));
            Assert.Equal(3, Count("SELECT count(*) FROM dbo.t_PerfCounter_202602 WHERE instance_setup_id = 3"));
        }

        [Fact]
        public void EventLogTextsAreLoadedAsTheyStand()
        {
            Wipe();
            // Adds two event texts an hour apart. The second one, stamped 11:00, must read back
            // unchanged.
            AddInstance3("32", "EventlogApplication", "Application", new DateTime(2026, 2, 2, 10, 0, 0), "Service A stopped", "Disk C: is full");
            Configure("1", targets: "<Targets><Meta>EventLog</Meta><Target><TableName>EventLog</TableName></Target></Targets>");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(2, Count("SELECT count(*) FROM dbo.t_EventLog_202602 WHERE instance_setup_id = 3"));
            Assert.Equal("Disk C: is full", StandInServer.Scalar("bom_report", "SELECT monitor_value FROM dbo.t_EventLog_202602 WHERE monitor_time = '2026-02-02 11:00:00'"));
        }

        [Fact]
        public void ASecondRunInTheOpenMonthKeepsTheItemKindAndWritesNoMore()
        {
            Wipe();
            // Four values starting at the first hour of the current month, so the month is still
            // open at both runs.
            AddInstance3("33", "LinuxNetwork", @"\Network(eth0)\rx_bytes", ThisMonth, "100", "200", "300", "400");
            Configure("1", targets: "<Targets><Meta>LinuxNetworkInterface</Meta><Target><TableName>LinuxNetwork</TableName><Counter>rx_bytes</Counter></Target></Targets>");
            // Packs the row count and value sum into one number. Four rows of 100 to 400 give 4 *
            // 1000000 + 1000 = 4001000, so an added or changed row alters the result.
            string rows = "SELECT count(*) * 1000000 + sum(CAST(monitor_value AS float)) FROM dbo.t_LinuxNetwork_" + Month(ThisMonth);
            Assert.Equal(0, BfdRoot.RunReportETL());
            int first = Count(rows);
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(first, Count(rows));
            Assert.Equal("LinuxNetworkInterface", StandInServer.Scalar("bom_report", "SELECT data_type FROM dbo.t_summary_report_data WHERE watch_setup_id = 33"));
        }

        [Fact]
        public void ASecondRunInTheOpenMonthReplacesItsInventorySnapshot()
        {
            Wipe();
            AddInstance3("34", "Perf", @"\Memory\Available Bytes", ThisMonth, "1");
            // One inventory row dated the first of this month. After two runs, exactly one
            // inventory row for instance 3 must remain.
            StandInServer.Scalar("bom6_archive", "INSERT INTO dbo.t_sysinfo VALUES (3, '" + ThisMonth.ToString("yyyy-MM-dd") + "', 1, 1, 'root', 'os', 'Name', 'Debian')");
            Configure("1");
            Assert.Equal(0, BfdRoot.RunReportETL());
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(1, Count("SELECT count(*) FROM dbo.t_inventory_" + Month(ThisMonth) + " WHERE instance_setup_id = 3"));
        }
    }
}
