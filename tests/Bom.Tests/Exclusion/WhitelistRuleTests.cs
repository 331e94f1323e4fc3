/*
 * Checks the whitelist CSV reader and the rules that turn a whitelist into excluded and deletable
 * instance ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ReportETLConfigure.DB;
using ReportETLExclusionGenerator.Services;
using Xunit;

namespace Bom.Tests.Exclusion
{
    public class WhitelistRuleTests
    {
        [Fact]
        public void CsvRowsNeedFourFieldsAndTheHeaderComesFirst()
        {
            string path = Path.Combine(TestEnvironment.NewFolder("csv"), "users.csv");
            // After the header come a four-field row, a blank line, a three-field row and a row
            // with an empty first field; only agent-1 comes back, so blank, short and empty-id
            // rows are dropped.
            File.WriteAllText(path, "BOMインスタンスID,コンピュータ名\r\nagent-1,HOST1,A,1\r\n\r\nagent-2,HOST2,A\r\n,HOST3,A,1\r\n", Encoding.GetEncoding("shift_jis"));

            var records = CsvReader.ReadUserInfo(path);

            Assert.Equal("agent-1", Assert.Single(records).BomInstanceId);
            // A blank line before the header makes the reader throw, so the header has to be the
            // first line.
            File.WriteAllText(path, "\r\nBOMインスタンスID,コンピュータ名\r\n", Encoding.GetEncoding("shift_jis"));
            Assert.Throws<InvalidDataException>(() => CsvReader.ReadUserInfo(path));
            Assert.Throws<FileNotFoundException>(() => CsvReader.ReadUserInfo(path + ".missing"));
        }

        [Fact]
        public void EveryInstanceNotNamedIsExcludedAndOnlyUniqueNamesAreDeletable()
        {
            var instances = new List<BomInstanceDATA>
            {
                new BomInstanceDATA(1, 20100, "Windows", "Keep", "h1", "h1", "h1"),
                new BomInstanceDATA(2, 20100, "Windows", "DB", "h2", "h2", "h2"),
                new BomInstanceDATA(3, 20100, "Windows", "db", "h3", "h3", "h3"),
                new BomInstanceDATA(4, 20100, "Windows", "Old", "h4", "h4", "h4"),
            };
            var users = new List<ReportETLExclusionGenerator.Models.UserInfoRecord>
            {
                ReportETLExclusionGenerator.Models.UserInfoRecord.FromCsvLine(" keep ,h1,A,1"),
            };
            var mapper = new InstanceMapper(new Bom6Archive(new ReportETLConfigure.ETL.DbConnectInfo("BomArchive")));

            // The whitelist entry " keep " matches the instance named "Keep", so the match ignores
            // case and surrounding spaces, and instances 2, 3 and 4 are excluded.
            List<int> excluded = mapper.GetExclusionInstanceIds(users, instances);

            Assert.Equal(new[] { 2, 3, 4 }, excluded);
            // "DB" and "db" are the same name when case is ignored, so of the excluded ids only 4,
            // whose name is unique, may be deleted.
            Assert.Equal(new[] { 4 }, mapper.GetDeletableExclusionInstanceIds(excluded, instances));
        }
    }
}
