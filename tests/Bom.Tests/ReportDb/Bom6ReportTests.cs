using System;
using System.Collections.Generic;
using System.Linq;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;
using Xunit;

namespace Bom.Tests.ReportDb
{
    public class Bom6ReportTests
    {
        /// <summary>
        /// Base date of the environment most tests set up.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 1, 1);

        private static Bom6Report Report()
        {
            return new Bom6Report(DateTime.Now, StandInServer.Server, "bom_report", false, StandInServer.ReportUser, StandInServer.ReportPassword, 10, 1, 100, 100, false, 10, 0);
        }

        /// <summary>
        /// Only the base date is set; the test relies on the rest of Extraction's defaults.
        /// </summary>
        private static Extraction Extraction(DateTime baseDate)
        {
            var et = new Extraction();
            et.BD.Date = baseDate;
            return et;
        }

        private static Bom6Report OpenWithEnvironment(DateTime baseDate)
        {
            Bom6Report report = Report();
            Assert.True(report.Open(false), report.LastErrorMsg);
            var et = Extraction(baseDate);
            // The change is applied only when the stored settings differ from this extraction, so
            // repeated setup leaves the database alone.
            if (report.IsEnvironmentChange(et, new Loading()))
            {
                report.EnvironmentChange(et, new Loading());
            }

            return report;
        }

        private static int Count(string sql) => Convert.ToInt32(StandInServer.Scalar("bom_report", sql));

        [Fact]
        public void OpenClaimsTheDatabaseUntilClose()
        {
            Bom6Report first = Report(), second = Report(), third = Report();

            // A claiming Open succeeds once, and a second claimant fails with a message naming
            // this machine.
            Assert.True(first.Open(true), first.LastErrorMsg);
            Assert.False(second.Open(true));
            Assert.Contains(Environment.MachineName, second.LastErrorMsg);
            second.Close(false);
            // The claim is released by Close(true) on its holder, after which a third report can
            // claim the database.
            first.Close(true);
            Assert.True(third.Open(true), third.LastErrorMsg);
            third.Close(true);
        }

        [Fact]
        public void EnvironmentChangeResetsTheDatabaseForANewConfiguration()
        {
            Bom6Report report = Report();
            Assert.True(report.Open(false));
            var et = Extraction(new DateTime(2025, 6, 1));
            var ld = new Loading();
            // Applies a June 2025 environment straight away without checking for a change first.
            report.EnvironmentChange(et, ld);

            // The same base date is no change, while a different month is one.
            Assert.False(report.IsEnvironmentChange(Extraction(new DateTime(2025, 6, 1)), ld));
            Assert.True(report.IsEnvironmentChange(Extraction(new DateTime(2025, 7, 1)), ld));
            // Applying the change leaves the term table empty.
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_collect_terms"));
            report.Close(false);
        }

        [Fact]
        public void SettingsThatCannotBeReadAreNotTakenForAChange()
        {
            Bom6Report report = OpenWithEnvironment(Start);
            // Renaming the environment table makes the stored settings unreadable, and then even a
            // different date is not taken for a change.
            StandInServer.Scalar("bom_report", "ALTER TABLE dbo.t_environmental RENAME TO t_environmental_away");
            try
            {
                Assert.False(report.IsEnvironmentChange(Extraction(new DateTime(2025, 7, 1)), new Loading()));
            }
            finally
            {
                // The table name is put back in finally, so later tests find it again.
                StandInServer.Scalar("bom_report", "ALTER TABLE dbo.t_environmental_away RENAME TO t_environmental");
                report.Close(false);
            }
        }

        [Fact]
        public void TermsRunFromTheBaseDateAndAreStored()
        {
            Bom6Report report = OpenWithEnvironment(Start);
            var terms = new List<TermDATA>();

            // The first created term starts on the base date.
            Assert.True(report.CreateTermList(ref terms), report.LastErrorMsg);
            Assert.Equal(Start, terms.First().StartDate);
            int id = report.SetTermData(terms.First(), DateTime.MinValue);
            // The test takes int.MinValue to mean no term id was returned.
            Assert.NotEqual(int.MinValue, id);
            var stored = new List<TermDATA>();
            Assert.True(report.GetTermList(ref stored), report.LastErrorMsg);
            Assert.Contains(stored, t => t.TermId == id && t.StartDate == Start);
            report.Close(false);
        }

        [Fact]
        public void MonthTablesAndTheInventoryViewsAreCreated()
        {
            Bom6Report report = OpenWithEnvironment(Start);

            Assert.True(report.CreateTables(new List<string> { "t_PerfCounter_202601", "t_Ping_202601" }), report.LastErrorMsg);
            Assert.True(report.CreateInventoryTable(Start, "t_inventory_202601"), report.LastErrorMsg);
            // Creating a table that already exists fails.
            Assert.False(report.CreateTables(new List<string> { "t_Ping_202601" }));
            // A rollback with no transaction left open is passed over.
            report.RollBack("none");

            var tables = new List<string>();
            // The month's list includes data and inventory tables but leaves out
            // t_summary_report_data.
            Assert.True(report.GetDataTableList(Start, ref tables), report.LastErrorMsg);
            Assert.Contains("t_PerfCounter_202601", tables);
            Assert.Contains("t_inventory_202601", tables);
            Assert.DoesNotContain("t_summary_report_data", tables);
            // Twelve inventory views are created for the month; "[_]" makes LIKE match a literal
            // underscore.
            Assert.Equal(12, Count("SELECT count(*) FROM sysobjects WHERE xtype = 'V' AND name LIKE 'v[_]%[_]202601'"));
            report.Close(false);
        }
    
        [Fact]
        public void LoadedDataIsStoredAndATermIsDeletedWithItsTables()
        {
            var month = new DateTime(2026, 2, 1);
            Bom6Report report = OpenWithEnvironment(Start);
            // A term for February 2026 is stored first, and its id then keys the summary and
            // instance rows.
            var term = new TermDATA(DateTime.Now, month, 1, 1);
            term.TermId = report.SetTermData(term, DateTime.MinValue);
            string table = "t_PerfCounter_202602";
            Assert.True(report.CreateTables(new List<string> { table }), report.LastErrorMsg);
            Assert.True(report.CreateInventoryTable(month, term.InventoryTableName), report.LastErrorMsg);

            var data = new ReportDATA(7, 5, "C:");
            // Three values one minute apart, 10, 11 and 12, are added for instance 7.
            for (int minute = 0; minute < 3; minute++)
            {
                data.Add(7, month.AddMinutes(minute), (10 + minute).ToString());
            }

            Assert.True(report.SetData(table, data), report.LastErrorMsg);
            // The sum 33 is 10 + 11 + 12, and it is read back below from sum_value.
            var summary = new SummaryDATA(term.TermId, 7, 5, table, 3, 33, 12, month.AddMinutes(2), 10, month, 11, month.AddMinutes(3), "C:", 0, 2, 2);
            Assert.True(report.SetSummary(summary), report.LastErrorMsg);
            Assert.True(report.SetBomInstances(term.TermId, new List<BomInstanceDATA> { new BomInstanceDATA(7, 20100, "Windows", "agent7", "host7", "host7.example", "seven") }), report.LastErrorMsg);
            var inventories = new Dictionary<int, List<InventoryDATA>>
            {
                { 7, new List<InventoryDATA> { new InventoryDATA(7, month, 1, 1, "root\\cimv2", "Win32_OperatingSystem", "Caption", "Windows"), new InventoryDATA(7, month, 1, 1, "root\\cimv2", "Win32_OperatingSystem", "CSName", "HOST7") } },
            };
            // The two inventory rows feed the month's views, and CSName shows up there as
            // machine_name "HOST7".
            Assert.True(report.SetInventory(month, term.InventoryTableName, ref inventories), report.LastErrorMsg);
            Assert.True(report.ShrinkLog(), report.LastErrorMsg);

            Assert.Equal(3, Count("SELECT count(*) FROM dbo." + table + " WHERE instance_setup_id = 7"));
            Assert.Equal(33m, Convert.ToDecimal(StandInServer.Scalar("bom_report", "SELECT sum_value FROM dbo.t_summary_report_data WHERE history_id = " + term.TermId)));
            Assert.Equal("agent7", StandInServer.Scalar("bom_report", "SELECT instance_name FROM dbo.t_instance WHERE instance_setup_id = 7"));
            Assert.Equal("HOST7", StandInServer.Scalar("bom_report", "SELECT machine_name FROM dbo.v_SystemBasicInfoWin_202602 WHERE instance_setup_id = 7"));

            // Deleting the term also drops its month tables and removes its summary and term rows,
            // as the checks below show.
            Assert.True(report.DeleteTermData(term), report.LastErrorMsg);
            var tables = new List<string>();
            Assert.True(report.GetDataTableList(month, ref tables));
            Assert.Empty(tables);
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_summary_report_data WHERE history_id = " + term.TermId));
            Assert.Equal(0, Count("SELECT count(*) FROM dbo.t_collect_terms WHERE history_id = " + term.TermId));
            report.Close(false);
        }
    }
}
