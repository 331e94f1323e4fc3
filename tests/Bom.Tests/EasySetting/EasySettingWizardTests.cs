/*
 * Runs the EasySettingDriver program under mono as a child process and checks the lines it prints
 * to standard output, along with the files it writes. Export lays out a fresh folder holding
 * installer files and an installer, and stores the files folder as a machine value. It then runs
 * the driver's export command and returns the single package folder that was made. The reopen test
 * passes that folder back to the driver. The plug-in test copies the driver's build output to a
 * new folder and edits the page settings there, so the shared build output is not changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Bom.Tests.EasySetting
{
    /// <summary>
    /// The wizard reads its page settings and plug-ins beside the program that runs it, so it runs
    /// in tests/EasySettingDriver, a process of its own that clicks through the host's own pages.
    /// </summary>
    public class EasySettingWizardTests
    {
        /// <summary>
        /// The driver's build output folder under the repository root. Every test except the
        /// missing plug-in test runs the driver from here.
        /// </summary>
        private static string Bin => Path.Combine(TestEnvironment.RepoRoot, "tests", "EasySettingDriver", "bin", "Debug", "net48");

        private static string RunDriver(params string[] args) => RunDriverIn(Bin, args);

        private static string RunDriverIn(string bin, params string[] args)
        {
            string exe = Path.Combine(bin, "EasySettingDriver.exe");
            // Each argument is wrapped in double quotes, so a path that contains spaces still
            // reaches the driver as one argument.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Passes this process's MONO_REGISTRY_PATH on to the driver, so that the driver under
            // mono uses the same registry store location as the test.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            using (Process driver = Process.Start(info))
            {
                // Standard output is read asynchronously before the wait starts, so the driver
                // cannot stall on a full output pipe while WaitForExit is waiting.
                var output = driver.StandardOutput.ReadToEndAsync();
                // A dialog that nobody answers would keep the wizard open for ever.
                if (!driver.WaitForExit(120000))
                {
                    // After a kill, output.Result still returns whatever had been printed. A stuck
                    // run then fails on its missing log lines instead of hanging the test.
                    driver.Kill();
                }

                return output.Result;
            }
        }

        private static string Export(string value, out string log)
        {
            string root = TestEnvironment.NewFolder("easysetting");
            string files = Path.Combine(root, "InstallerFiles");
            Directory.CreateDirectory(Path.Combine(files, "bin"));
            File.WriteAllText(Path.Combine(files, "install.bat"), "@echo install");
            File.WriteAllText(Path.Combine(files, "bin", "agent.dll"), "bin");
            string installer = Path.Combine(root, "Installer");
            Directory.CreateDirectory(installer);
            File.WriteAllText(Path.Combine(installer, "BOM8.msi"), "msi");
            string output = Path.Combine(root, "Output");
            Directory.CreateDirectory(output);
            // The wizard reads the installer files folder from this machine value, and the export
            // copies that folder's contents into the package, as the first test checks.
            TestEnvironment.SetMachineValue(@"SOFTWARE\SAY Technologies\BOMW8\EasySettingWizard", "InstallerFilesDir", files);

            // The driver takes the export command followed by the installer folder, the output
            // folder and the value to enter on the function's page.
            log = RunDriver("export", installer, output, value);
            // The output folder starts empty, so Assert.Single passes only if the export made
            // exactly one package folder; it also returns that folder's path.
            return Assert.Single(Directory.GetDirectories(output));
        }

        [Fact]
        public void ANewPackageWithTheFunctionExportsItsFiles()
        {
            string package = Export("value-1", out string log);

            // The stand-in function's page joins the pages when it is ticked.
            Assert.Contains("pages: 1,2,10,100,101,102", log);
            Assert.Contains("complete: 設定パッケージを作成しました。", log);
            Assert.EndsWith("_BomEasySettings", package);
            Assert.True(File.Exists(Path.Combine(package, "install.bat")));
            Assert.True(File.Exists(Path.Combine(package, "bin", "agent.dll")));
            // The installer is expected in a BOM8 subfolder of the package, apart from the
            // installer files copied at the package's top level.
            Assert.True(File.Exists(Path.Combine(package, "BOM8", "BOM8.msi")));
            Assert.Equal("value-1", File.ReadAllText(Path.Combine(package, "Environment", "SettingFilePlugin.txt")));
        }

        [Fact]
        public void AnExportedPackageReopensWithItsFunctionAndValueAndCancelAsksFirst()
        {
            string package = Export("value-2", out _);

            // The driver opens the exported package and reports whether the function is ticked,
            // its stored value, the question asked on cancel and the result the wizard closed
            // with.
            string log = RunDriver("reopen", package);

            Assert.Contains("ticked: True", log);
            Assert.Contains("value: value-2", log);
            Assert.Contains("asked: ", log);
            Assert.Contains("closed: Cancel", log);
        }

        [Fact]
        public void ThePagesRefuseToGoOnWithoutAFunctionOrAnInstaller()
        {
            string log = RunDriver("rules");

            Assert.Contains("without a function: 機能の選択", log);
            Assert.Contains("without an installer: 出力先", log);
            Assert.Contains("back: サンプル設定", log);
        }

        [Fact]
        public void AFunctionWhosePlugInIsMissingIsPassedOver()
        {
            // Only the top-level files of the build output are copied, not subfolders, and the
            // original build stays untouched.
            string bin = TestEnvironment.NewFolder("driver");
            foreach (string file in Directory.GetFiles(Bin))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }

            string settings = Path.Combine(bin, "WizardPageSettings.xml");
            // String.Replace inserts a setting for a module that does not exist after every entry
            // that ends this way. The log is expected to match the rules test, so that entry adds
            // no page and causes no failure.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("<Default>false</Default></PluginSetting>",
                "<Default>false</Default></PluginSetting><PluginSetting><Idx>11</Idx><ModuleName>Missing.dll</ModuleName><NameSpaceClass>Missing.Page</NameSpaceClass><Default>false</Default></PluginSetting>"));
            string log = RunDriverIn(bin, "rules");

            Assert.Contains("without a function: 機能の選択", log);
            Assert.Contains("back: サンプル設定", log);
        }

        [Fact]
        public void TheSystemMenuShowsTheVersion()
        {
            string log = RunDriver("about");

            // Because . does not match a line break, the version digits must appear on the same
            // log line as the about entry.
            Assert.Matches(@"about: AboutBox .*\d+\.\d+", log);
        }
    }
}
