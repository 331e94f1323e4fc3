using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ReportETLConfigure;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;
using Xunit;

namespace Bom.Tests.ReportDb
{
    public class Bom6ArchiveTests
    {
        /// <summary>
        /// January 2026 is the month the archive data covers.
        /// </summary>
        private static readonly DateTime January = new DateTime(2026, 1, 1);

        private static Bom6Archive Archive()
        {
            var ci = new DbConnectInfo("BomArchive", StandInServer.Server, "bom6_archive", StandInServer.ArchiveUser, StandInServer.ArchivePassword, string.Empty, true, false);
            var archive = new Bom6Archive(ci);
            // LastErrorMsg is passed as the assertion message, so a failed Open shows why it
            // failed.
            Assert.True(archive.Open(), archive.LastErrorMsg);
            return archive;
        }

        private static PerfCounter Counter(string category, string counter)
        {
            // The element holds the table name, the category and the counter, nested inside the
            // configuration's target element.
            return new PerfCounter(new XElement(BomETLConfigure.PTarget,
                new XElement(ETLItem.PTableName, "PerfCounter"),
                new XElement(PerfCounter.PCategory, category),
                new XElement(PerfCounter.PCounter, counter)));
        }

        [Fact]
        public void InstancesAndMonitorsAreThoseWithValuesInThePeriod()
        {
            using (Bom6Archive archive = Archive())
            {
                // Instances 1 and 2 have values before 2 January, while March has none.
                Assert.Equal(new[] { 1, 2 }, archive.GetInstances(DateTime.MinValue, January.AddDays(1)).Select(r => r.InstanceId));
                Assert.Empty(archive.GetInstances(new DateTime(2026, 3, 1), new DateTime(2026, 4, 1)));

                var monitors = new Dictionary<int, List<MonitorItem>>();
                // Monitors come back keyed by instance id, and January gives instance 1 the
                // monitors 11, 12 and 13.
                Assert.True(archive.GetMonitorItemList(January, ref monitors), archive.LastErrorMsg);
                Assert.Equal(new[] { 11, 12, 13 }, monitors[1].Select(m => m.WatchSetupId));
                monitors.Clear();
                // A month without values returns true but adds no entries.
                Assert.True(archive.GetMonitorItemList(new DateTime(2026, 2, 1), ref monitors));
                Assert.Empty(monitors);
            }
        }

        [Fact]
        public void SummariesMatchTheConfiguredItemAndReadItsValues()
        {
            using (Bom6Archive archive = Archive())
            {
                List<BomInstanceDATA> instances = archive.GetInstances(DateTime.MinValue, January.AddMonths(1));
                var summaries = new Dictionary<int, List<SummaryDATA>>();
                Assert.True(archive.CreateSummaries(ref instances, 1, January, Counter("Processor", "% Processor Time"), ref summaries), archive.LastErrorMsg);
                var none = new Dictionary<int, List<SummaryDATA>>();
                // A counter with no matching monitor still succeeds and leaves the dictionary
                // empty.
                Assert.True(archive.CreateSummaries(ref instances, 1, January, Counter("Memory", "Available Bytes"), ref none));

                Assert.Empty(none);
                // Instance 2 gets one Processor summary, for monitor 21, and its table name
                // carries the month as t_PerfCounter_202601.
                SummaryDATA cpu = Assert.Single(summaries[2]);
                Assert.Equal(21, cpu.MonitorId);
                Assert.Equal("t_PerfCounter_202601", cpu.TableName);
                // Values are read from the summary's newest date on.
                cpu.NewestDate = January.AddDays(30);
                var list = new List<SummaryDATA> { cpu };
                Assert.True(archive.GetData(January, January.AddMonths(1), ref list), archive.LastErrorMsg);
                // Starting from 31 January, 24 values are read.
                Assert.Equal(24, cpu.Count);

                // Inventory is filled only for instance ids already present as keys, so instance 1
                // is added up front.
                var inventories = new Dictionary<int, List<InventoryDATA>> { { 1, new List<InventoryDATA>() } };
                Assert.True(archive.GetInventory(January, January.AddMonths(1), ref inventories), archive.LastErrorMsg);
                // Instance 1's January inventory holds the host name and the OS caption, in that
                // order.
                Assert.Equal(new[] { "HOST1", "Windows Server" }, inventories[1].Select(r => r.Value));
            }
        }
    }
}
