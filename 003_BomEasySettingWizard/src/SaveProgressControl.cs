/*
 * This progress page writes a new setting set to disk on a BackgroundWorker. Load takes over the
 * host's navigation buttons, sizes the progress bar, and starts the worker. DoWork creates a
 * timestamped root folder under ExportRootPath, copies the install batch file, bin folder and
 * installer folder, then has each export object write its files, checking for cancellation between
 * steps. RunWorkerCompleted turns the outcome into ExportResult and sets the buttons.
 * RegisterHostNaviControl must be called before Load or Cancel.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using NLog;
using LibPluginInterface;
using BomEasySettingWizard.Common;

namespace BomEasySettingWizard
{
    public partial class SaveProgressControl : UserControl, IWizardPage, IControlNavigation, IExportFiles, IMenuTreeControl
    {
        #region ログ
        private static readonly LoggerEx _logger = (LoggerEx)LogManager.GetCurrentClassLogger(typeof(LoggerEx));
        #endregion

        #region コンストラクタ,デストラクタ
        public SaveProgressControl()
        {
            InitializeComponent();
            _logger.AttachLogging(this.Controls);
        }
        #endregion

        #region Forms Override
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        #endregion

        #region 内部メンバー
        /// <summary>
        /// This is set only by RegisterHostNaviControl. Load, Cancel, Save and RunWorkerCompleted
        /// all use it, so it must be registered before the page is shown.
        /// </summary>
        private IControlNaviBtnHost _controlNaviBtnHost;
        /// <summary>
        /// This holds the result of the current run. Load resets it to Abort with an empty message,
        /// so reading ExportResult before the worker finishes gives a failed result, not one from
        /// an earlier run.
        /// </summary>
        private EXPORT_RESULT _exportResult;
        #endregion

        #region IWizardPage メンバ(タイトル・ウィンドウの下からシステムのメッセージ・ボタン)
        /// <summary>
        /// Cancel イベント時の処理
        /// </summary>
        public void  Cancel()
        {
            _logger.Info(Properties.Resources.CancelBackroundWorker);

            //キャンセルボタン無効化
            _controlNaviBtnHost.CancelBtnEnabled = false;
            // The Cancel button is disabled and redrawn first, so it cannot be pressed again while
            // this method waits.
            _controlNaviBtnHost.RefreshNaviBtn();

            // Cancellation is requested only when a run is active and not already cancelling. The
            // loop then pumps window messages until the worker stops, which lets ProgressChanged
            // and RunWorkerCompleted run on this UI thread. DoWork only sees the request at its
            // next check between steps, so a copy that is already under way finishes first.
            if (backgroundWorker.IsBusy && !backgroundWorker.CancellationPending)
            {
                backgroundWorker.CancelAsync();
                while (backgroundWorker.IsBusy)
                {
                    System.Windows.Forms.Application.DoEvents();
                }

            }
        }

        /// <summary>
        /// Control取得
        /// </summary>
        public System.Windows.Forms.UserControl Content
        {
            get { return this; }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }
        /// <summary>
        /// Control表示時の処理
        /// </summary>
        public void  Load()
        {
            this.labelProgress.Focus();
            //コントロール画面のボタンを利用しない場合は、該当メソッドを呼び出す
            _controlNaviBtnHost.IsCustomNaviBtn = true;
            //ボタンの活性制御
            _controlNaviBtnHost.NextBtnEnabled = false;
            _controlNaviBtnHost.PreviousBtnEnabled = false;
            // With IsCustomNaviBtn set, this page drives the buttons itself. During the run only
            // Cancel is available, and Save later hands control of the buttons back to the host.
            _controlNaviBtnHost.CancelBtnEnabled = true;

            // Each run starts from a failed result, which RunWorkerCompleted later replaces.
            _exportResult = new EXPORT_RESULT(DialogResult.Abort, "");

            //プログレスバーのセットアップ

            int max = 0;

            //ルートフォルダー
            max++;

            //インストール用バッチ
            max++;

            //ビンフォルダー
            max++;

            //Installフォルダー
            max++;

            //ファイル
            max += ExportFiles.Length;

            this.progress.Minimum = 0;
            // Maximum counts the steps in DoWork: four fixed steps plus one per export object, and
            // each step calls ReportProgress once. With three export objects, Maximum is 7 and a
            // full run reports 1 through 7. ExportFiles must be assigned before Load.
            this.progress.Maximum = max;
            this.progress.Value = 0;


            // This starts the export on a worker thread. Load returns at once, and the outcome
            // arrives in backgroundWorker_RunWorkerCompleted.
            this.backgroundWorker.RunWorkerAsync();
        }
        /// <summary>
        /// 次へ遷移時の処理
        /// </summary>
        public void Save()
        {
            //コントロール画面のボタンを利用しない場合は、該当メソッドを呼び出す
            _controlNaviBtnHost.IsCustomNaviBtn = false;
        }
        /// <summary>
        /// サブタイトル
        /// </summary>
        public string SubTitle
        {
            get { return Properties.Resources.SaveProgressSubTitle; }
        }
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return Properties.Resources.SaveProgressTitle; }
        }
        #endregion

        #region NaviBtnHost
        /// <summary>
        /// This stores the host that owns the navigation buttons. Call it before the page is shown.
        /// </summary>
        public void RegisterHostNaviControl(IControlNaviBtnHost naviHost)
        {
            _controlNaviBtnHost = naviHost;
        }
        #endregion

        #region ルートフォルダー作成
        private bool  MakeRootFolder(string destRootPath,DoWorkEventArgs e)
        {
            // An existing folder is treated as an error, not merged into. The folder name only
            // changes once per second, so two exports into the same ExportRootPath within one
            // second collide here.
            if (Directory.Exists(destRootPath))
            {
                string message = string.Format(Properties.Resources.DirectoryExistsError, destRootPath);
                _logger.LoggingMessageBox(LogLevel.Error, message, PubResource.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Result = new EXPORT_RESULT(DialogResult.Abort, message);
                return false;
            }

            Directory.CreateDirectory(destRootPath);
            return true;
        }
        #endregion

        #region インスタールバッチコピー
        private bool CopyInstallBat(string sourceRootPath, string destRootPath,DoWorkEventArgs e)
        {
            _logger.Info(string.Format(PubResource.CopyInfo, Path.Combine(sourceRootPath, InstallerFileSettings.InstallBatFileName), Path.Combine(destRootPath, InstallerFileSettings.InstallBatFileName)));
            // Failure is reported by the return value of CommonUtil.CopyFile. The message names
            // both full batch-file paths.
            if(!CommonUtil.CopyFile(sourceRootPath,destRootPath,InstallerFileSettings.InstallBatFileName))
            {
                string message = string.Format(Properties.Resources.InstallerCopyError, InstallerFileSettings.MakeInstallBatPath(sourceRootPath), InstallerFileSettings.MakeInstallBatPath(destRootPath));
                _logger.LoggingMessageBox(LogLevel.Error, message, PubResource.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Result = new EXPORT_RESULT(DialogResult.Abort, message);
                return false;
            }
            return true;
        }
        #endregion

        #region スクリプトフォルダー
        private bool CopyBinFolder(string sourceRootPath, string destRootPath,DoWorkEventArgs e)
        {
            bool ret = false;
            string sourceBinPath = InstallerFileSettings.MakeBinPath(sourceRootPath);
            string destBinPath = InstallerFileSettings.MakeBinPath(destRootPath);
            try
            {
                // The destination bin folder is created before the recursive copy. An exception
                // from either call is caught, shown, logged with its details, and turned into an
                // Abort result.
                Directory.CreateDirectory(destBinPath);
                _logger.Info(string.Format(PubResource.CopyInfo, sourceBinPath, destBinPath));
                CommonUtil.CopyAll(sourceBinPath, destBinPath);
                ret = true;
            }
            catch (Exception ex)
            {
                string message = string.Format(Properties.Resources.InstallerCopyError, sourceBinPath, destBinPath);
                _logger.LoggingMessageBox(LogLevel.Error, message, PubResource.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _logger.LoggingException(message, ex);
                e.Result = new EXPORT_RESULT(DialogResult.Abort, message);
                ret = false;
            }

            return ret;
        }

        #endregion

        #region Installerフォルダー
        private bool CopyBomInstallerFolder(string sourceInstallerPath, string destRootPath, DoWorkEventArgs e)
        {
            bool ret = false;
            // The destination is built from the export root and the MediaBaseFolder setting with
            // the same helper LoadControl uses to find the MSI. The source is InstallerPath as set
            // by the caller, not the folder used for the batch file and bin copies.
            string destInstallerPath = InstallerFileSettings.MakeBomInstallerFolderPath(destRootPath, Properties.Settings.Default.MediaBaseFolder);
            try
            {

                _logger.Info(string.Format(PubResource.CopyInfo, sourceInstallerPath, destInstallerPath));
                CommonUtil.CopyAll(sourceInstallerPath, destInstallerPath);
                ret = true;

            }
            catch (Exception ex)
            {
                string message = string.Format(Properties.Resources.InstallerCopyError, sourceInstallerPath, destInstallerPath);
                _logger.LoggingMessageBox(LogLevel.Error, message, PubResource.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _logger.LoggingException(message, ex);
                e.Result = new EXPORT_RESULT(DialogResult.Abort, message);

                ret = false;
            }

            return ret;
        }
        #endregion
        #region IExportFiles メンバー
        /// <summary>
        /// ファイルエクスポート配列
        /// </summary>
        public IFileImportExport[] ExportFiles
        {
            get;
            set;
        }
        /// <summary>
        /// インストーラーフォルダ
        /// </summary>
        public string InstallerPath
        {
            get;
            set;
        }
        /// <summary>
        /// ルートフォルダ      
        /// </summary>
        public string ExportRootPath
        {
            get;
            set;
        }

        /// <summary>
        /// エクスポート結果
        /// </summary>
        public EXPORT_RESULT ExportResult
        {
            get { return _exportResult; }
        }
        #endregion
        #region Plugin Interface メンバ
        public bool IsMenuLinkDisabled
        {
            get { return true; }
        }
        #endregion
        #region イベントハンドラー
        #region バックグラウンドワーカー
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int prog = 0;
            //インストーラーファイル格納フォルダ取得

            string installerFilesDir = BOMUtil.Instance.InstallerFilesDir;
            _logger.Info("BOM Installer Files Dir:{0}", installerFilesDir);

            // A null or empty folder aborts the run before anything is written to disk.
            if (String.IsNullOrEmpty(installerFilesDir))
            {
                _logger.LoggingMessageBox(LogLevel.Error, Properties.Resources.BomInstallRegistryError, PubResource.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Result = new EXPORT_RESULT(DialogResult.Abort, Properties.Resources.BomInstallRegistryError);
                return;
            }

            //エクスポートルートパスを作成
            string expRootPath = Path.Combine(ExportRootPath, DateTime.Now.ToString("yyyyMMdd-HHmmss_") + PubResource.BomEasySettingsRootFolderName);
            _logger.Info("Export Root Path:{0}", expRootPath);

            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            _logger.Info(Properties.Resources.ExportSequenceMakeRootFolder);
            //エクスポートルートを作成
            if (!MakeRootFolder(expRootPath,e)) return;
            prog++;
            backgroundWorker.ReportProgress(prog);

            //一旦キャンセル
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }


            _logger.Info(Properties.Resources.ExportSequenceCopyInstanllbat);
            if (!CopyInstallBat(installerFilesDir, expRootPath ,e)) return;
            prog++;
            backgroundWorker.ReportProgress(prog);

            //一旦キャンセル
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            _logger.Info(Properties.Resources.ExportSequenceCopyBinFolder);
            if (!CopyBinFolder(installerFilesDir, expRootPath, e)) return;
            prog++;
            backgroundWorker.ReportProgress(prog);

            //一旦キャンセル
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }


            _logger.Info(Properties.Resources.ExportSequenceCopyInstaller);
            if (!CopyBomInstallerFolder(InstallerPath, expRootPath, e)) return;
            prog++;
            backgroundWorker.ReportProgress(prog);

            //一旦キャンセル
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            _logger.Info(Properties.Resources.ExportSequencePageData);
            // Cancellation is checked before each export object. The first object whose ExportFile
            // returns false aborts the run, and files already written stay on disk.
            foreach (IFileImportExport fi in ExportFiles)
            {
                //一旦キャンセル
                if (backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (!fi.ExportFile(expRootPath))
                {
                    string message = Properties.Resources.ExportFileError;
                    _logger.Error(message);
                    e.Result = new EXPORT_RESULT(DialogResult.Abort, message);
                    return;
                }
                prog++;
                backgroundWorker.ReportProgress(prog);
            }

            // DoWork produces an OK result only here, after every step has succeeded.
            e.Result = new EXPORT_RESULT(DialogResult.OK, "");

            return;
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ReportProgress is given the step count, not a percentage. The value fits the bar
            // because Load set Maximum to the step total. For example, with Maximum 7, after the
            // third step the bar and label show 3 of 7.
            this.progress.Value = e.ProgressPercentage;
            this.labelProgress.Text = string.Format(Properties.Resources.BomSettingFilesProgress, e.ProgressPercentage, progress.Maximum);
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The checks run in this order because RunWorkerCompletedEventArgs.Result throws when
            // the run ended with an exception or was cancelled. e.Result is read only in the last
            // branch. An exception that escapes DoWork arrives here in e.Error.
            if (e.Error != null)
            {
                _logger.LoggingExceptionMessageBox(Properties.Resources.BomSettingFilesCreateError, e.Error,true);
                string message = Properties.Resources.BomSettingFilesCreateError + Environment.NewLine + e.Error.Message;
                _exportResult= new EXPORT_RESULT(DialogResult.Abort, message);
            }
            else if (e.Cancelled)
            {
                _logger.Info(Properties.Resources.BomSettingFilesCancelled);
                _exportResult =  new EXPORT_RESULT(DialogResult.Cancel, Properties.Resources.BomSettingFilesCancelled);
            }
            else
            {
                _exportResult = (EXPORT_RESULT)e.Result;
            }

            //コントロール画面のボタンを利用する場合は、ボタンの状態を変更する
            if (_exportResult.result != DialogResult.OK){
                _controlNaviBtnHost.PreviousBtnEnabled = true;
                _controlNaviBtnHost.CancelBtnEnabled = true;
            }
            else
            {
                _controlNaviBtnHost.PreviousBtnEnabled = false;
                _controlNaviBtnHost.CancelBtnEnabled = false;
            }
            _controlNaviBtnHost.NextBtnEnabled = true;;
            _controlNaviBtnHost.RefreshNaviBtn();
        }
        #endregion
        #endregion

    }
}
