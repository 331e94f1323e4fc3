using System.IO;
using System.Reflection;

namespace Bom.Tests.ReportETL
{
    /// <summary>The report ETL's data folder, registered as the installer does, and ReportETL's Main.</summary>
    public static class BfdRoot
    {
        private static string path;

        public static string Path
        {
            get
            {
                if (path == null)
                {
                    path = TestEnvironment.NewFolder("ProgramData");
                    TestEnvironment.SetMachineValue(@"SOFTWARE\GarleLia\BOMW8", "ProgramData", path);
                }

                return path;
            }
        }

        public static string ConfFile => System.IO.Path.Combine(Path, "ReportETLConfigure.xml");

        public static string LogsDir => System.IO.Path.Combine(Path, "Logs");

        /// <summary>Puts the configuration given (or none) in place.</summary>
        public static void UseConfiguration(string text)
        {
            File.Delete(ConfFile);
            if (text != null)
            {
                File.WriteAllText(ConfFile, text);
            }
        }

        /// <summary>The shipped sample, keeping every term from January 2026 (the test data) to this month.</summary>
        public static string SampleConfiguration()
        {
            System.DateTime today = System.DateTime.Today;
            int terms = (today.Year - 2026) * 12 + today.Month;
            return File.ReadAllText(System.IO.Path.Combine(TestEnvironment.RepoRoot, "006_ReportETLConfigure", "ReportETLConfigure.xml"))
                .Replace("<SaveUnit>12</SaveUnit>", "<SaveUnit>" + terms + "</SaveUnit>");
        }

        public static int RunReportETL(params string[] args)
        {
            _ = Path;
            MethodInfo main = typeof(global::ReportETL.ETLAction).Assembly.EntryPoint;
            return (int)main.Invoke(null, new object[] { args });
        }
    }
}
