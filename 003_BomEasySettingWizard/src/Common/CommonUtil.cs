using System.IO;
using System.Windows.Forms;

namespace BomEasySettingWizard.Common
{
    public static class CommonUtil
    {
        public static bool IsTextBoxNotEmpty(TextBox textBox)
        {
            return !string.IsNullOrWhiteSpace(textBox.Text);
        }

        public static bool IsDirectoryExists(TextBox textBox)
        {
            return Directory.Exists(textBox.Text);
        }

        /// <summary>Copies the file of that name from one folder to the other.</summary>
        public static bool CopyFile(string sourceDir, string destDir, string fileName)
        {
            string source = Path.Combine(sourceDir, fileName);
            if (!File.Exists(source))
            {
                return false;
            }

            Directory.CreateDirectory(destDir);
            File.Copy(source, Path.Combine(destDir, fileName), true);
            return true;
        }

        /// <summary>Copies a folder with everything below it.</summary>
        public static void CopyAll(string sourceDir, string destDir)
        {
            Directory.CreateDirectory(destDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                File.Copy(file, Path.Combine(destDir, Path.GetFileName(file)), true);
            }

            foreach (string dir in Directory.GetDirectories(sourceDir))
            {
                CopyAll(dir, Path.Combine(destDir, Path.GetFileName(dir)));
            }
        }
    }

    /// <summary>
    /// The layout of a settings package: the install batch, bin, the installer folder and the
    /// functions' settings in Environment.
    /// </summary>
    public static class InstallerFileSettings
    {
        public const string InstallBatFileName = "install.bat";

        public static string MakeInstallBatPath(string rootPath)
        {
            return Path.Combine(rootPath, InstallBatFileName);
        }

        public static string MakeBinPath(string rootPath)
        {
            return Path.Combine(rootPath, "bin");
        }

        public static string MakeBomInstallerFolderPath(string rootPath, string mediaBaseFolder)
        {
            return Path.Combine(rootPath, mediaBaseFolder);
        }

        public static string MakeEnvironmentPath(string rootPath)
        {
            return Path.Combine(rootPath, "Environment");
        }
    }

    /// <summary>
    /// Where the agent's installation keeps the installer files (install batch and bin).
    /// </summary>
    public sealed class BOMUtil
    {
        private const string InstallerKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\SAY Technologies\BOMW8\EasySettingWizard";

        public static BOMUtil Instance { get; } = new BOMUtil();

        private BOMUtil()
        {
        }

        public string InstallerFilesDir
        {
            get { return Microsoft.Win32.Registry.GetValue(InstallerKey, "InstallerFilesDir", null) as string; }
        }
    }
}
