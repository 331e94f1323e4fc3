using System;
using System.IO;
using System.Linq;
using Bom.Tests.ReportETL;
using ReportETLConfigure.DB;
using Xunit;

namespace Bom.Tests.ReportDb
{
    public class ReportETLWholeRunTests
    {
        /// <summary>The sample configuration (the archive's CPU and ping monitors) on the stand-in.</summary>
        private static void Configure(string baseMonth, string excluded = null)
        {
            string config = BfdRoot.SampleConfiguration()
                .Replace("127.0.0.1,14330", StandInServer.Server)
                .Replace("<Month>1</Month>", "<Month>" + baseMonth + "</Month>");
            if (excluded != null)
            {
                config = config.Replace("</Transformation>", "<Targets><Meta>ExclusBomInstances</Meta><Target>" + excluded + "</Target></Targets></Transformation>");
            }

            BfdRoot.UseConfiguration(config);
        }

        private static int Count(string sql) => Convert.ToInt32(StandInServer.Scalar("bom_report", sql));

        private static Bom6Report Report() => new Bom6Report(DateTime.Now, StandInServer.Server, "bom_report", false, StandInServer.ReportUser, StandInServer.ReportPassword, 10, 1, 100, 100, false, 10, 0);

        /// <summary>Empties the report database, as a first run finds it.</summary>
        private static void Wipe()
        {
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
            string[] logs = Directory.GetFiles(BfdRoot.LogsDir, "ReportETL_2*.log");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(logs, Directory.GetFiles(BfdRoot.LogsDir, "ReportETL_2*.log"));
            Assert.Equal(2, Count("SELECT count(*) FROM dbo.t_instance"));
            // Hourly values of January, sampled at the configured 60 minutes, for both instances.
            Assert.Equal(2 * 31 * 24, Count("SELECT count(*) FROM dbo.t_PerfCounter_202601"));
            Assert.Equal(2 * 31 * 24, Count("SELECT count(*) FROM dbo.t_Ping_202601"));
            Assert.Equal(4, Count("SELECT count(*) FROM dbo.t_summary_report_data WHERE table_name LIKE 't[_]%[_]202601'"));
            Assert.Equal(4, Count("SELECT count(*) FROM dbo.t_inventory_202601"));
            Assert.Equal(12, Count("SELECT count(*) FROM sysobjects WHERE xtype = 'V' AND name LIKE 'v[_]%[_]202601'"));
            Assert.True(Count("SELECT count(*) FROM dbo.t_collect_terms") > 1);

            Configure("2");
            Assert.Equal(0, BfdRoot.RunReportETL());

            Assert.Equal(0, Count("SELECT count(*) FROM sysobjects WHERE name LIKE '%[_]202601'"));
            // The January term is gone and the terms start with February.
            Assert.Equal(1, Count("SELECT count(*) FROM dbo.t_collect_terms WHERE minimum_time < '2026-03-01'"));
        }

        [Fact]
        public void AnExcludedInstanceGetsNoRows()
        {
            Wipe();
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
    }
}
