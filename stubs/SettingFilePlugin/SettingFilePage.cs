// Stand-in function plug-in for BomEasySettingWizard: none of the product's function plug-ins
// exists here. One page with one setting, kept in one file of the package's Environment folder
// (Environment/SettingFilePlugin.txt), which the page imports and exports.
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LibPluginInterface;

namespace SettingFilePlugin
{
    public class SettingFilePage : UserControl, IWizardPage, IFileImportExport
    {
        private const string FileName = "SettingFilePlugin.txt";
        private readonly TextBox textBoxSetting;

        public SettingFilePage()
        {
            this.textBoxSetting = new TextBox { Name = "textBoxSetting", Location = new Point(20, 40), Size = new Size(400, 20) };
            this.Controls.Add(new Label { Text = "設定値:", Location = new Point(20, 20), AutoSize = true });
            this.Controls.Add(this.textBoxSetting);
        }

        public UserControl Content => this;

        public bool IsValid => true;

        public string Title => "サンプル設定";

        public string SubTitle => "設定ファイルに書き出す値を入力してください。";

        public void Load()
        {
            this.textBoxSetting.Focus();
        }

        public void Save()
        {
        }

        public void Cancel()
        {
        }

        public void ResetSetting()
        {
            this.textBoxSetting.Text = string.Empty;
        }

        public bool ImportFile(string rootPath)
        {
            string path = Path.Combine(rootPath, "Environment", FileName);
            if (!File.Exists(path))
            {
                return false;
            }

            this.textBoxSetting.Text = File.ReadAllText(path);
            return true;
        }

        public bool ExportFile(string rootPath)
        {
            string dir = Path.Combine(rootPath, "Environment");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, FileName), this.textBoxSetting.Text);
            return true;
        }
    }
}
