/*
 * Runs ReportETL's entry point in two failure cases. With no configuration file it returns -200.
 * With the sample pointed at a port where nothing listens, it returns -100 and writes that code to
 * ReportETL_Error.log.
 */
using System.IO;
using Xunit;

namespace Bom.Tests.ReportETL
{
    public class ReportETLRunTests
    {
        [Fact]
        public void WithoutAConfigurationTheLoadFails()
        {
            BfdRoot.UseConfiguration(null);

            Assert.Equal(-200, BfdRoot.RunReportETL());
        }

        [Fact]
        public void WithNoDatabaseTheRunEndsInTheConnectCodeAndKeepsItsLog()
        {
            // The sample's servers, on a port where nothing listens.
            BfdRoot.UseConfiguration(BfdRoot.SampleConfiguration().Replace("127.0.0.1,14330", "127.0.0.1,9"));
            // Deleting the old error log first means the later read shows what this run wrote. The
            // file is read as Shift-JIS.
            File.Delete(Path.Combine(BfdRoot.LogsDir, "ReportETL_Error.log"));

            Assert.Equal(-100, BfdRoot.RunReportETL());
            Assert.Contains("return code = -100", File.ReadAllText(Path.Combine(BfdRoot.LogsDir, "ReportETL_Error.log"), System.Text.Encoding.GetEncoding("shift-jis")));
        }
    }
}
