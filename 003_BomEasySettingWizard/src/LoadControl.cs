/*
 * This first wizard page lets the user choose between starting a new setting set and loading an
 * existing one from a folder. Each radio button carries a LOADTYPE in its Tag, and LoadType reads
 * the checked one. Every decision here goes through that property: enabling the folder group,
 * validation, focus and isNewFile. In existing mode IsValid checks that the chosen folder has the
 * expected file layout before the wizard may move on. LoadPath and isNewFile then expose the
 * choice to other pages through ILoadFilePath.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using NLog;
using LibPluginInterface;
using BomEasySettingWizard.Common;

namespace BomEasySettingWizard
{
    public partial class LoadControl : UserControl, IWizardPage,ILoadFilePath
    {
        #region ログ
        private static readonly LoggerEx _logger = (LoggerEx)LogManager.GetCurrentClassLogger(typeof(LoggerEx));
        #endregion
        #region 列挙型
        enum LOADTYPE
        {
            NEW,
            Exist
        };
        #endregion

        #region コンストラクタ,デストラクタ
        public LoadControl()
        {
            InitializeComponent();
            // LoadType casts these tags back to LOADTYPE. Any RadioButton added directly to this
            // control must therefore also carry a LOADTYPE tag.
            radioInit.Tag = LOADTYPE.NEW;
            radioExisting.Tag = LOADTYPE.Exist;
            // This matches the designer default, where radioInit starts checked. The label, path
            // box and browse button start disabled to agree with it.
            SetExistingGroupControl(false);
            _logger.AttachLogging(this.Controls);
        }
        #endregion

        #region Forms Override
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #endregion

        #region 内部プロパティ
        /// <summary>
        /// 選択した読み込み方法の取得
        /// </summary>
        private LOADTYPE LoadType
        {
            get
            {
                // Only the direct children of this control are searched. Both radio buttons are
                // added here, not inside groupBoxExisting, and they share one container, so one
                // checked button stands for the current choice.
                RadioButton radio = this.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Checked);
                return (LOADTYPE)radio.Tag;
            }
        }

        #endregion

        #region IWizardPage メンバ(タイトル・ウィンドウの下からシステムのメッセージ・ボタン)

        /// <summary>
        /// Cancel イベント時の処理
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Control取得
        /// </summary>
        public UserControl Content
        {
            get { return this; }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        public bool IsValid
        {
            get
            {
                // New mode needs no input, so only the existing-folder case is checked. The checks
                // stop at the first failure, after showing its message to the user.
                if (LoadType == LOADTYPE.Exist)
                {
                    //ディレクトリチェック
                    if (!CommonUtil.IsTextBoxNotEmpty(textPath))
                    {
                        _logger.ValidateLoggingMessageBox(Properties.Resources.DirectoryPathEmptyError);
                        return false;
                    }
                    // This only runs once the box is known not to be empty. The missing folder's
                    // text is inserted into the message.
                    if (!CommonUtil.IsDirectoryExists(textPath))
                    {
                        _logger.ValidateLoggingMessageBox(string.Format(Properties.Resources.DirectoryNotFound, textPath.Text));
                        return false;
                    }

                    //インストール用设定バッチファイル
                    string installerBatPath = InstallerFileSettings.MakeInstallBatPath(textPath.Text);
                    // From here the checks test the folder layout: the install batch file, the bin
                    // folder, the MSI inside the installer folder, and the environment folder.
                    // They share one message for the user, and the exact missing path goes to the
                    // log at Warn level.
                    if (!File.Exists(installerBatPath))
                    {
                        _logger.ValidateLoggingMessageBox(Properties.Resources.ExistsLoadError);
                        _logger.Warn(string.Format(Properties.Resources.ExistsError, installerBatPath));
                        return false;
                    }

                    //ビンフォルダーのチェック
                    string binPath = InstallerFileSettings.MakeBinPath(textPath.Text);
                    if (!System.IO.Directory.Exists(binPath))
                    {
                        _logger.ValidateLoggingMessageBox(Properties.Resources.ExistsLoadError);
                        _logger.Warn(string.Format(Properties.Resources.ExistsError, binPath));
                        return false;
                    }

                    //Installerフォルダーのチェック
                    string bomInstallerFolderPath = InstallerFileSettings.MakeBomInstallerFolderPath(textPath.Text, Properties.Settings.Default.MediaBaseFolder);
                    // The installer folder path is built from the selected folder and the
                    // MediaBaseFolder setting. It uses the same helper SaveProgressControl uses
                    // when it copies the installer, and the MSI file name comes from the
                    // BomMsiFileName setting.
                    string bomMsiFilePath = System.IO.Path.Combine(bomInstallerFolderPath, Properties.Settings.Default.BomMsiFileName);
                    if (!File.Exists(bomMsiFilePath))
                    {
                        _logger.ValidateLoggingMessageBox(Properties.Resources.ExistsLoadError);
                        _logger.Warn(string.Format(Properties.Resources.ExistsError, bomMsiFilePath));
                        return false;
                    }

                    //環境フォルダーのチェック
                    string envPath = InstallerFileSettings.MakeEnvironmentPath(textPath.Text);
                    if (!System.IO.Directory.Exists(envPath))
                    {
                        _logger.ValidateLoggingMessageBox(Properties.Resources.ExistsLoadError);
                        _logger.Warn(string.Format(Properties.Resources.ExistsError, envPath));
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Control表示時の処理
        /// </summary>
        public void Load()
        {
            // Focus goes to whichever radio button is checked, so coming back to this page keeps
            // the earlier choice selected.
            if (LoadType == LOADTYPE.NEW)
            {
                this.radioInit.Focus();
            }
            else
            {
                this.radioExisting.Focus();
            }
        }

        /// <summary>
        /// 次へ遷移時の処理
        /// </summary>
        public void Save()
        {
        }

        /// <summary>
        /// サブタイトル
        /// </summary>
        public string SubTitle
        {
            get { return Properties.Resources.LoadSubTitle; }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return Properties.Resources.LoadTitle; }
        }
        #endregion

        #region イベント
        /// <summary>
        /// ベースディレクトリ参照処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRef_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folder = new FolderBrowserDialog();

            //ルートフォルダを設定
            folder.RootFolder = Environment.SpecialFolder.Desktop;

            //ダイアログに表示する説明を設定
            folder.Description = Properties.Resources.BOMSettingFileDirectorySelect;

            //新規フォルダボタンを無効
            folder.ShowNewFolderButton = false;
            // The path box changes only when the user confirms the dialog. Cancelling leaves any
            // typed or earlier path as it was.
            if (folder.ShowDialog(this) == DialogResult.OK)
            {
                //選択されたディレクトリ名を表示
                this.textPath.Text = folder.SelectedPath;
            }
            folder.Dispose();
        }

        /// <summary>
        /// ラジオボタンチェック変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both radio buttons when the choice switches: once for the
            // button that was cleared and once for the one that was set. The handler reads the
            // current LoadType rather than the sender, so both calls give the same result.
            if (LoadType == LOADTYPE.NEW)
            {
                SetExistingGroupControl(false);
            }else{
                SetExistingGroupControl(true);
            }

        }
        #endregion

        #region ファイル・フォルダ選択
        private void SetExistingGroupControl(bool isEnable)
        {
            this.labelDescription.Enabled = isEnable;
            this.textPath.Enabled = isEnable;
            this.btnRef.Enabled = isEnable;

        }
        #endregion

        #region ILoadFilePath メンバ
        public string LoadPath
        {
            // This returns the box text in either mode, so in new mode it may be empty or hold an
            // earlier path. isNewFile tells the two cases apart.
            get { return textPath.Text; }
        }
        #endregion

        #region ILoadFilePath メンバ
        public bool isNewFile
        {
            get {
                if(LoadType == LOADTYPE.NEW)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
