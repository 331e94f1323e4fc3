using System;
using System.IO;
using System.Reflection;
using System.Text;
using Bom.Tests.ReportDb;
using Bom.Tests.ReportETL;
using ReportETLConfigure;
using ReportETLConfigure.ETL;
using Xunit;

namespace Bom.Tests.Exclusion
{
    public class ExclusionGeneratorRunTests
    {
        private static int Run(params string[] args)
        {
            // The entry point is found through a type that lives in the generator assembly, so
            // Main runs in this process; the boxed result of Invoke is its exit code.
            MethodInfo main = typeof(ReportETLExclusionGenerator.Services.CsvReader).Assembly.EntryPoint;
            return (int)main.Invoke(null, new object[] { args });
        }

        private static string Csv(string header, string rows)
        {
            string path = Path.Combine(TestEnvironment.NewFolder("csv"), "users.csv");
            // Header and rows are joined with CRLF and written in Shift_JIS, so the Japanese
            // column names reach the reader in that encoding.
            File.WriteAllText(path, header + "\r\n" + rows, Encoding.GetEncoding("shift_jis"));
            return path;
        }

        [Fact]
        public void TheWhitelistExcludesTheOtherInstanceAndDeletesItsRows()
        {
            BfdRoot.UseConfiguration(BfdRoot.SampleConfiguration().Replace("127.0.0.1,14330", StandInServer.Server));
            Assert.Equal(0, BfdRoot.RunReportETL());
            Assert.NotEqual(0, Convert.ToInt32(StandInServer.Scalar("bom_report", "SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 2")));

            // The whitelisted id has upper case and a trailing space, yet the later assertions
            // show instance 1 kept and instance 2 excluded.
            Assert.Equal(0, Run("-csv:" + Csv("BOMインスタンスID,コンピュータ名,会社名,契約番号", "AGENT-1 ,HOST1,Example,001\r\n"), "-delete"));

            var config = new BomETLConfigure();
            Assert.True(config.Load());
            Assert.True(config.TryGetTransformation(out Transformation trs));
            Assert.Equal(new[] { 2 }, trs.EBomIns.ConvertAll(r => r.InstanceSetupId));
            Assert.Equal(0, Convert.ToInt32(StandInServer.Scalar("bom_report", "SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 2")));
            Assert.Equal(0, Convert.ToInt32(StandInServer.Scalar("bom_report", "SELECT count(*) FROM dbo.t_instance WHERE instance_setup_id = 2")));
            Assert.NotEqual(0, Convert.ToInt32(StandInServer.Scalar("bom_report", "SELECT count(*) FROM dbo.t_PerfCounter_202601 WHERE instance_setup_id = 1")));
        }

        [Fact]
        public void BadArgumentsAndAWrongHeaderEndTheRun()
        {
            BfdRoot.UseConfiguration(BfdRoot.SampleConfiguration());
            var (noArgs, usage) = TestEnvironment.Run(Run);
            Assert.Equal(-1, noArgs);
            Assert.Contains("-csv:", usage);
            Assert.Equal(0, TestEnvironment.Run(Run, "-help").code);
            // The same columns in another order end the run with -3, while no arguments give -1
            // with usage text and -help gives 0.
            Assert.Equal(-3, Run("-csv:" + Csv("コンピュータ名,BOMインスタンスID,会社名,契約番号", "HOST1,agent-1,Example,001\r\n")));
        }
    }
}
