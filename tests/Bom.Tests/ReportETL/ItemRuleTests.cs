/*
 * Checks rules of the ETL item and data types. An item rebuilt from its stored add-info must equal
 * the original. Exclusion targets may lack a table name. Items without a kind of their own are
 * equal only with the same settings. SummaryDATA and ReportDATA take in records as the tests
 * expect. StoredItems supplies the theory's pairs: an item, and the parser that rebuilds it from
 * SetupId and AddInfo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ReportETLConfigure;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;
using Xunit;

namespace Bom.Tests.ReportETL
{
    public class ItemRuleTests
    {
        /// <summary>Items as the monitor list gives them, each with the add-info that the report database stores.</summary>
        public static IEnumerable<object[]> StoredItems()
        {
            // Each row pairs an item parsed from monitor-list fields with its two-argument Parse
            // overload. The cast to Func lets xUnit pass the overload as data.
            yield return new object[] { Ping.Parse(12, "Ping", "gateway", "ResponseTime", "ms", ""), (Func<long, string, ETLItem>)Ping.Parse };
            yield return new object[] { LinuxNetworkInterface.Parse(33, "LinuxNetwork", @"\Network(eth0)\rx_bytes", "", "", "", ""), (Func<long, string, ETLItem>)LinuxNetworkInterface.Parse };
            yield return new object[] { LinuxDiskStress.Parse(34, "LinuxDiskStress", @"\Disk(sda)\util", "", "%", "", ""), (Func<long, string, ETLItem>)LinuxDiskStress.Parse };
            yield return new object[] { VMStorage.Parse(35, "VMStorage", "vm1,D:", "Used", "GB", ""), (Func<long, string, ETLItem>)VMStorage.Parse };
        }

        [Theory]
        [MemberData(nameof(StoredItems))]
        public void AnItemReadBackFromItsAddInfoIsTheSameItem(ETLItem item, Func<long, string, ETLItem> parse)
        {
            // Rebuilds the item from what the report database keeps: its setup id and AddInfo.
            ETLItem stored = parse(item.SetupId, item.AddInfo);

            Assert.Equal(item.SetupId, stored.SetupId);
            Assert.Equal(item.DataAddInfo, stored.DataAddInfo);
            Assert.Equal(item, stored);
        }

        [Fact]
        public void ExclusionTargetsMayLackATableName()
        {
            // A target that has an object but no table name.
            var target = new XElement(BomETLConfigure.PTarget, new XElement(ETLItem.PObject, "HostAgent"));

            // With true, the missing table name is accepted and Name is empty. Without it, the
            // same target throws FormatException.
            Assert.Equal(string.Empty, VMTasklog.Parse(new XElement(target), true).Name);
            Assert.Equal(string.Empty, VMEvtlog.Parse(new XElement(target), true).Name);
            Assert.Throws<FormatException>(() => VMTasklog.Parse(new XElement(target)));
        }

        [Fact]
        public void ItemsOfNoKindOfTheirOwnAreEqualOnlyWithTheSameSettings()
        {
            OtherItem disk = OtherItem.Parse(1, "Disk", "C:", "Free", "", "");
            OtherItem sameDisk = OtherItem.Parse(1, "Disk", "C:", "Free", "", "");
            var items = new List<ETLItem> { disk, OtherItem.Parse(2, "Memory", "", "Used", "", "") };

            Assert.Equal(disk, sameDisk);
            Assert.Equal(disk.GetHashCode(), sameDisk.GetHashCode());
            // An OtherItem with other settings is not found in the list, and a PerfCounter is not
            // removed, so both original items stay.
            Assert.DoesNotContain(OtherItem.Parse(3, "Process", "x", "CPU", "", ""), items);
            Assert.False(items.Remove(PerfCounter.Parse(4, "Perf", @"\Processor(_Total)\% Processor Time", "", "%", "")));
            Assert.Equal(2, items.Count);
        }

        [Fact]
        public void RecordsAddedToASummaryWithoutAddInfoAreKept()
        {
            // The record passed to Add uses the same instance id, 7, as the summary.
            var summary = new SummaryDATA(1, new DateTime(2026, 1, 1), "PerfCounter") { InstanceId = 7 };

            Assert.True(summary.Add(7, new DateTime(2026, 1, 1, 1, 0, 0), "5"));
            Assert.Equal(1, summary.Count);
        }

        [Fact]
        public void AggregatesMergeTheCarriedOverValuesWithTheNewRecords()
        {
            var carried = new DateTime(2026, 1, 1);
            var data = new ReportDATA(7, 5, "", 1, 5, 5, carried, 5, carried, 0, 0, 0);

            // With only carried-over values, TermAverage gives no average for the term.
            Assert.False(data.TermAverage(carried, 60, out DATA none));
            // Adding 3 an hour later lowers Min to 3 and moves MinDt to that hour, while MaxDt
            // stays at the carried time.
            data.Add(7, carried.AddHours(1), "3");

            Assert.Equal(3, data.Min);
            Assert.Equal(carried.AddHours(1), data.MinDt);
            Assert.Equal(carried, data.MaxDt);
        }
    }
}
