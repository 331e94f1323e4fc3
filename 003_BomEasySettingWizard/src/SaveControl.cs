/*
 * Wizard page that collects two folders: one that must contain the installer file named by
 * Settings.Default.BomMsiFileName, and one where the easy-setting files are saved. The two Browse
 * buttons fill the text boxes. IsValid checks both folders before the wizard moves on. Save only
 * logs the chosen paths. Other code reads and writes the paths through ExportRootPath and
 * InstallerPath.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using BomEasySettingWizard.Common;
using System;
using BomEasySettingWizard.Properties;
using LibPluginInterface;
using NLog;

namespace BomEasySettingWizard
{
    public partial class SaveControl : UserControl, IWizardPage, IExportFilePath
    {
        private static readonly LoggerEx _logger = LogManager.GetCurrentClassLogger(typeof(LoggerEx)) as LoggerEx;

        public SaveControl()
        {
            this.InitializeComponent();

            // The designer's label text is replaced here by one built from the installer file name
            // in settings.
            this.labelBomInstaller.Text = string.Format(Resources.BomInstallerPathSelectLabel, Settings.Default.BomMsiFileName);

            // The page's child controls are passed to the logger's AttachLogging.
            _logger.AttachLogging(this.Controls);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region IWizardPage メンバ

        /// <summary>
        /// 中断を行った場合に発生
        /// </summary>
        public void Cancel()
        {

        }

        public UserControl Content
        {
            // The page returns itself, so the wizard host displays this control directly.
            get { return this; }
        }

        public bool IsValid
        {
            get
            {
                // The checks run in a fixed order and stop at the first failure, showing exactly
                // one message. The installer folder must be filled in, must exist, and must
                // contain the installer file. Then the save folder must be filled in and must
                // exist.
                if (!CommonUtil.IsTextBoxNotEmpty(this.textBoxBomInstaller)) {
                    _logger.ValidateLoggingMessageBox(Resources.DirectoryPathEmptyError);
                    return false;
                }
                if (!CommonUtil.IsDirectoryExists(this.textBoxBomInstaller)) {
                    _logger.ValidateLoggingMessageBox(string.Format(Resources.DirectoryNotFound, this.textBoxBomInstaller.Text));
                    return false;
                }
                // The installer file name from settings is joined to the folder typed by the user.
                // For example, folder D:\Media and file name setup.msi give D:\Media\setup.msi.
                if (!File.Exists(Path.Combine(this.textBoxBomInstaller.Text, this.MsiPath))) {
                    _logger.ValidateLoggingMessageBox(this.MsiNotExistsMessage);
                    return false;
                }
                if (!CommonUtil.IsTextBoxNotEmpty(this.textBoxSavePath)) {
                    _logger.ValidateLoggingMessageBox(Resources.DirectoryPathEmptyError);
                    return false;
                }
                if (!CommonUtil.IsDirectoryExists(this.textBoxSavePath)) {
                    _logger.ValidateLoggingMessageBox(string.Format(Resources.DirectoryNotFound, this.textBoxSavePath.Text));
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ページ遷移後に自身が表示される場合に発生
        /// </summary>
        public void Load()
        {
            this.textBoxBomInstaller.Focus();
        }

        /// <summary>
        /// 内容の保存を行う場合に発生
        /// </summary>
        public void Save()
        {
            // No data is written here; the two paths are only recorded in the log.
            _logger.Info(string.Format(Resources.BOMInstallerSelectPath, this.textBoxBomInstaller.Text));
            _logger.Info(string.Format(Resources.EasySettingSaveFolderPath, this.textBoxSavePath.Text));
        }

        /// <summary>
        /// 副題
        /// </summary>
        public string SubTitle
        {
            get { return Resources.SaveSubTitle; }
        }

        /// <summary>
        /// タイトル文字列
        /// </summary>
        public string Title
        {
            get { return Resources.SaveTitle; }
        }

        #endregion

        private void btnRef_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
            fbd.Description = Resources.EasySettingSavePathDescription;
            fbd.ShowNewFolderButton = true;

            // The text box only changes when the dialog returns OK. Cancelling keeps the earlier
            // value.
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxSavePath.Text = fbd.SelectedPath;
                _logger.Info(string.Format(Resources.EasySettingSaveFolderPath, this.textBoxSavePath.Text));
            }
        }

        private void btnBomInstaller_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
            string description = string.Format(
                Resources.BOMFolderSelectDescription,
                this.SoftwareName,
                Settings.Default.MediaBaseFolder);
            fbd.Description = description;
            // A newly created folder could not yet contain the installer file, so it would always
            // fail the check below.
            fbd.ShowNewFolderButton = false; // 新規フォルダボタンは非表示とする

            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                // A folder is accepted only if the installer file is directly inside it. Otherwise
                // the text box keeps its old value and a message is shown.
                if (File.Exists(Path.Combine(fbd.SelectedPath, this.MsiPath)))
                {
                    this.textBoxBomInstaller.Text = fbd.SelectedPath;
                    _logger.Info(string.Format(Resources.BOMInstallerSelectPath, this.textBoxBomInstaller.Text));
                }
                else {
                    _logger.ValidateLoggingMessageBox(this.MsiNotExistsMessage);
                }
            }
        }

        private string MsiNotExistsMessage
        {
            get
            {
                return string.Format(
                    Resources.BOMFolderSelectNotExistsMsi,
                    this.SoftwareName,
                    Settings.Default.BomMsiFileName);
            }
        }

        private string SoftwareName
        {
            get
            {
                string softwareName;
                // The SR setting selects the format. A non-empty SR is inserted after the short
                // name using SoftwareNameSR; an empty SR uses SoftwareNameNoneSR with the short
                // name alone.
                if (0 < Settings.Default.SR.Length) {
                    softwareName =  
                        string.Format(
                            Resources.SoftwareNameSR,
                            Settings.Default.ShortSotfwareName,
                            Settings.Default.SR);
                }
                else {
                    softwareName =
                        string.Format(
                            Resources.SoftwareNameNoneSR,
                            Settings.Default.ShortSotfwareName);
                }

                return softwareName;
            }
        }

        private string MsiPath
        {
            get
            {
                return Settings.Default.BomMsiFileName;
            }
        }

        /// <summary>
        /// These two properties are the IExportFilePath view of the page. They read and write the
        /// text boxes directly, so values set here are checked by IsValid like typed input.
        /// </summary>
        public string ExportRootPath
        {
            get { return this.textBoxSavePath.Text; }
            set { this.textBoxSavePath.Text = value; }
        }

        public string InstallerPath
        {
            get { return this.textBoxBomInstaller.Text; }
            set { this.textBoxBomInstaller.Text = value; }
        }
    }
}
