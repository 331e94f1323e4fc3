/*
 * Builds, once per process, an install folder the kicker can locate through the registry, and
 * exposes the work folder inside it.
 */
using System.IO;

namespace Bom.Tests.Kicker
{
    /// <summary>The install folder that the kicker finds through the registry, as seed.sh lays it.</summary>
    public static class KickerInstall
    {
        /// <summary>
        /// Cached root; null until Root is read for the first time.
        /// </summary>
        private static string root;

        public static string Root
        {
            get
            {
                // The folder, copied files and registry values are made only on the first read,
                // and later reads return the cached path.
                if (root == null)
                {
                    root = TestEnvironment.NewFolder("kicker");
                    Directory.CreateDirectory(Path.Combine(root, "conf"));
                    string bin = Path.Combine(root, "BOMW8", "bin");
                    Directory.CreateDirectory(bin);
                    foreach (string file in new[] { "MxMail.exe", "YamlDotNet.dll" })
                    {
                        // MxMail.exe and YamlDotNet.dll are copied from the test output folder
                        // into BOMW8\bin under the new root.
                        File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(bin, file));
                    }

                    // InstallToolsPath ends with a slash, SRS5CONF points at the conf folder, and
                    // the uninstall entry's InstallLocation is the root itself.
                    TestEnvironment.SetMachineValue(@"SOFTWARE\SAY Technologies\BOMW8\Agent\Variables", "InstallToolsPath", root + "/");
                    TestEnvironment.SetMachineValue(@"SOFTWARE\SAY Technologies\BOMW8\Agent\Variables", "SRS5CONF", Path.Combine(root, "conf"));
                    TestEnvironment.SetMachineValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{56234408-C2AB-4319-8905-21991518C8FF}", "InstallLocation", root);
                }

                return root;
            }
        }

        /// <summary>
        /// The folder where -Convert writes its MailSetting files.
        /// </summary>
        public static string WorkDir => Path.Combine(Root, "BomRouteSelector");
    }
}
