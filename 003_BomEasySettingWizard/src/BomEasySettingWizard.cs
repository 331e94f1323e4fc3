/*
 * Hosts a wizard whose pages are plug-in modules listed in an XML settings file in the application
 * folder. The constructor reads that file into groups of plug-in settings, sorts the groups and
 * their plug-ins by Idx, loads each page from its module, and registers the starting pages in
 * WizardPages. The navigation overrides then carry state from page to page: a load-path page sets
 * the new-or-loaded flag and the per-plug-in import results, an export-path page sets the paths
 * the export page needs, and the export result drives the completion message. UpdateMenu adds or
 * removes pages when the function-selection page toggles them, and closing the form disposes every
 * loaded page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using BomEasySettingWizard.Properties;

using NLog;
using LibPluginInterface;
using System.Runtime.InteropServices;

namespace BomEasySettingWizard
{
    /// <summary>
    /// ウィザードのホスト フォーム
    /// </summary>
    public partial class BomEasySettingWizard : WizardHost, IControlNaviBtnHost
    {
        private static readonly LoggerEx _logger = (LoggerEx)LogManager.GetCurrentClassLogger(typeof(LoggerEx));
        private static readonly string WIZARD_SETTINGS_FILE = "WizardPageSettings.xml";

        /// <summary>
        /// Groups in Idx order after loading, each PluginSetting.Page set by PluginLoad. Stays null
        /// if the constructor returns early, which is why WizardHost_FormClosed checks it.
        /// </summary>
        private List<Group> _groups;
        /// <summary>
        /// 新規作成かどうかの判断
        /// [新規作成]でBack操作が行われた場合、再度表示するかどうか判断する為のフラグ
        /// </summary>
        private bool _isNewConfig;
        /// <summary>
        /// 途中から読込んだ場合、読込んだ親ファイルのパスを保持する
        /// 同じ場所に保管できるように使用する
        /// </summary>
        private string _loadRootPath;
        /// <summary>
        /// voters、liners、2DCADは各パスを渡す。
        /// </summary>
        private string _installerPath;
        /// <summary>
        /// vサーバへパブリッシュする為の場所を渡す
        /// </summary>
        private string _exportRootPath;
        /// <summary>
        /// 初期化
        /// </summary>
        private bool _IsInitOK = false;

        /// <summary>
        /// Captured from an IExportFiles page in PreviousPageAction and read in NextPageAction when
        /// an ICompletecs page is shown, so the export page has to be handled before the completion
        /// page.
        /// </summary>
        private EXPORT_RESULT _exportResult;
        /// <summary>
        /// 処理実行前の読込ファイルの状態を保持しておく
        /// </summary>
        private Dictionary<int, bool> _newFileImport;

        #region タイトルバーのメニュー表示用
        /// <summary>
        /// Win32 menu flag values for MENUITEMINFO. MENU_VERSION becomes the wID of the added
        /// title-bar item and has to equal SYSCOMMAND_ABOUT in WndProc (both 1) for the About box
        /// to open.
        /// </summary>
        private const uint MFT_BITMAP = 0x00000004;
        private const uint MFT_MENUBARBREAK = 0x00000020;
        private const uint MFT_MENUBREAK = 0x00000040;
        private const uint MFT_OWNERDRAW = 0x00000100;
        private const uint MFT_RADIOCHECK = 0x00000200;
        private const uint MFT_RIGHTJUSTIFY = 0x00004000;
        private const uint MFT_RIGHTORDER = 0x00002000;
        private const uint MFT_SEPARATOR = 0x00000800;
        private const uint MFT_STRING = 0x00000000;
        private const uint MIIM_FTYPE = 0x00000100;
        private const uint MIIM_STRING = 0x00000040;
        private const uint MIIM_ID = 0x00000002;
        private const uint MENU_VERSION = 0x00000001;

        /// <summary>
        /// MENUITEM構造体
        /// </summary>
        private struct MENUITEMINFO
        {
            /// <summary>
            /// Must be set to the marshaled size of this struct before InsertMenuItem, or the call
            /// cannot tell which layout it was given.
            /// </summary>
            public uint cbSize;              //構造体自身のバイト数
            /// <summary>
            /// Bit mask of MIIM_ values that tells InsertMenuItem which of the following fields to
            /// read; fields outside the mask are ignored.
            /// </summary>
            public uint fMask;               //
            public uint fType;               //メニューの種類指定
            public uint fState;              //メニューの状態
            public uint wID;                 //メニューの識別コード[HOST_SETTING_MENU_ID]
            public IntPtr hSubMenu;          //IntPtr
            public IntPtr hbmpChecked;       //チェック時に表示するビットマップへのハンドル
            public IntPtr hbmpUnchecked;     //非チェック時に表示するビットマップへのハンドル
            public IntPtr dwItemData;        //任意の32ビット値
            /// <summary>
            /// Item text, marshaled as a string pointer when MIIM_STRING is in fMask.
            /// </summary>
            public string dwTypeData;        //文字列
            public uint cch;                 //dwTypeDataを受け取る場合、dwTypeDataのサイズが設定される。
            public IntPtr hbmpItem;

            /// <summary>
            /// Marshaled byte size of the struct, the value cbSize expects.
            /// </summary>
            public static uint sizeOf
            {
                get { return (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(MENUITEMINFO)); }
            }

        }

        /// <summary>
        /// メニューハンドルを返す。
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="bRevert"></param>
        /// <returns></returns>
        [DllImport("USER32.DLL")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        /// <summary>
        /// メニュー項目数を返す。
        /// </summary>
        /// <param name="hMenu"></param>
        /// <returns></returns>
        [DllImport("USER32.DLL")]
        private static extern int GetMenuItemCount(IntPtr hMenu);
        /// <summary>
        /// メニュー項目を追加する。
        /// </summary>
        /// <param name="hMenu"></param>
        /// <param name="uItem"></param>
        /// <param name="fByPosition"></param>
        /// <param name="lpmii"></param>
        /// <returns></returns>
        [DllImport("USER32.DLL")]
        private static extern bool InsertMenuItem(IntPtr hMenu, uint uItem, bool fByPosition, [In]ref MENUITEMINFO lpmii);
        #endregion

        /// <summary>
        /// Order matters: AppendTitleMenu uses Handle, which creates the window, and any
        /// settings-load failure returns before _IsInitOK is set, so OnLoad then skips LoadWizard
        /// and _groups stays null.
        /// </summary>
        public BomEasySettingWizard()
        {
            InitializeComponent();
            this.AppendTitleMenu();           

            // UpdateNavigation switches the Next button between these two texts depending on
            // whether another page follows.
            NextText = Resources.BtnNextText;
            FinishText = Resources.BtnFinishText;

            //[新規作成]で前の設定が表示されないようにフラグでチェックする
            _isNewConfig = false;
            _loadRootPath = "";

            Group[] serialGroup = null;

            // The settings file is always resolved against the executable's folder, not the
            // current directory.
            string settingsPath = Path.Combine(Application.StartupPath, WIZARD_SETTINGS_FILE);

            try
            {
                //設定ファイルの呼び出し
                serialGroup = LoadSettings(settingsPath);

                //登録順に並び替える
                serialGroup = serialGroup.OrderBy(p => p.Idx).ToArray();
                // Plug-ins are sorted inside each group as well, so both PluginLoad and page
                // registration walk them in Idx order.
                foreach(int n in Enumerable.Range(0, serialGroup.Length))
                {
                    serialGroup[n].PluginList = serialGroup[n].PluginList.OrderBy(p => p.Idx).ToArray();
                }

                //serialPageを、SortedDictionaryに登録する
                // → BuildWizardPages()を使った方法では、Backでのページ戻りが動作しない
            }
            catch (FileNotFoundException exFnf)
            {
                // A missing settings file is logged and shown as a message, and the constructor
                // ends without building any pages.
                string msg = string.Format(Resources.FileNotFound, settingsPath);
                _logger.LoggingExceptionMessageBox(msg, exFnf, true);
                return;
            }
            catch(System.Exception ex)
            {
                _logger.LoggingExceptionMessageBox(Resources.UnexpectedException, ex, true);
                return;
            }

            //設定したタイトルを表示する
            this.Text = Settings.Default.TITLE;

            //dllファイルが存在するかどうかをチェック
            //loadしたpluginpageを設定に登録する
            _groups = new List<Group>();
            // Each group's plug-ins are loaded before the group is kept, so pages are in place
            // before registration below.
            foreach (Group group in serialGroup)
            {
                PluginLoad(group.PluginList);
                _groups.Add(group);
            }

            //デフォルトで読込むtypeはここで登録してやる
            foreach (Group group in _groups)
            {
                // When Enabled is false every page of the group is registered; when true only
                // pages marked Default are. Idx is the page key, and since _newFileImport also
                // adds every Idx with Dictionary.Add, Idx must be distinct across all groups.
                if (!group.Enabled)
                {
                    foreach (PluginSetting setting in group.PluginList)
                    {
                        WizardPages.Add(setting.Idx, setting.Page);
                    }
                }
                else
                {
                    //Default設定されているすべてのページを登録する
                    foreach (PluginSetting setting in group.PluginList)
                    {
                        if (setting.Default)
                        {
                            WizardPages.Add(setting.Idx, setting.Page);
                        }
                    }
                }
            }

            // wizardの終了イベントハンドラを登録
            WizardCompleted += new WizardCompletedEventHandler(host_WizardCompleted);
            // FormClosed disposes the plug-in pages once the form is gone.
            FormClosing += WizardHost_FormClosing;
            FormClosed += WizardHost_FormClosed;

            //ランタイムエラー吐き出し用テキストボックスへの関連付け
            _logger.AttachLogging(this.Controls);
            
            //すべての初期化が終われば、Loadを呼ぶようにする
            _IsInitOK = true;
        }

        /// <summary>
        /// Designer layout for this form only; contentPanel and the navigation buttons come from
        /// WizardHost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BomEasySettingWizard));
            this.contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // BomEasySettingWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(812, 573);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BomEasySettingWizard";
            this.contentPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// LoadWizard runs only when the constructor reached its end, so a failed settings load
        /// shows an empty form instead of starting the wizard.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (_IsInitOK)
            {
                this.LoadWizard();
            }
            
        }

        /// <summary>
        /// For each setting the module path is the startup folder plus ModuleName, and the page is
        /// created from NameSpaceClass. A missing file, a null result or an exception is logged and
        /// leaves Page as it was, so no exception leaves this method.
        /// </summary>
        private void PluginLoad(PluginSetting[] pluginSettings)
        {
            var factory = new PluginFactory<IWizardPage>();

            foreach (PluginSetting setting in pluginSettings)
            {
                string path = Path.Combine(Application.StartupPath, setting.ModuleName);
                if (File.Exists(path))
                {
                    try
                    {
                        IWizardPage wp = factory.Create(path, setting.NameSpaceClass);
                        if (wp != null)
                        {
                            setting.Page = wp;
                        }
                        else
                        {
                            _logger.Error(string.Format(Resources.PluginNotExists, setting.ModuleName, setting.NameSpaceClass));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LoggingException(string.Format(Resources.PluginLoadError, setting.ModuleName), ex);
                    }
                }
                else
                {
                    _logger.Error(string.Format(Resources.PluginNotExists, setting.ModuleName, setting.NameSpaceClass));
                }
            }
        }

        #region IWizardPageの機能を利用して、ページを次へ繰り返すときに使用する
        /// <summary>
        /// Previousボタン クリック時に呼び出される。前ページのActionコード
        /// </summary>
        public override void PreviousPageAction(int previousPageIndex)
        {
            // A load-path page decides the mode: when it reports a new file, the root path is
            // cleared; otherwise its LoadPath becomes the root for imports.
            if (WizardPages[previousPageIndex] is ILoadFilePath)
            {
                ILoadFilePath lfp = (ILoadFilePath)WizardPages[previousPageIndex];
                
                //先が分かってて条件はここを通るかどうか
                _isNewConfig = lfp.isNewFile;
                //ファイルを読み込むベースとなるパス
                if (!lfp.isNewFile)
                {
                    _loadRootPath = lfp.LoadPath;
                }
                else
                {
                    _loadRootPath = "";
                }

                //前の状態と比較するために、現在表示されているものを保持しておく
                if (_newFileImport != null)
                {
                    //一度nullを入れて、Garbage Collectionで開放する。
                    //値のクリアではなく、メモリの開放のために再度インスタンスを入れている。
                    _newFileImport = null;
                }
                // Rebuilt from scratch each time, holding one entry per plug-in across all groups,
                // keyed by Idx.
                _newFileImport = new Dictionary<int, bool>();
                _newFileImport.Clear();
                foreach (Group g in _groups)
                {
                    foreach (PluginSetting s in g.PluginList)
                    {
                        // The flag starts from Default. For import/export pages the settings are
                        // reset first and, when an existing configuration is loaded, ImportFile's
                        // result replaces it; e.g. Default true but ImportFile returning false
                        // leaves that function unchecked on the selection page.
                        bool check = s.Default;
                        //加工
                        if (s.Page is IFileImportExport)
                        {
                            var app = (IFileImportExport)s.Page;
                            app.ResetSetting(); //先頭はFalseになっている

                            //ファイルが読めていたらファイルからゲット
                            //Falseの場合は、前の処理でIFileImportExport.ImportFile(パス名)を使って、読込み処理済み
                            //リセットしたあとに、中身はない
                            if (!_isNewConfig)
                            {
                                check = app.ImportFile(_loadRootPath);
                            }
                        }
                        _newFileImport.Add(s.Idx, check);
                    }
                }
            }

            // Export paths are kept in fields until an IExportFiles page is shown in
            // NextPageAction.
            if ( WizardPages[previousPageIndex] is IExportFilePath)
            {
                var app = (IExportFilePath)WizardPages[previousPageIndex];
                _installerPath = app.InstallerPath;
                _exportRootPath = app.ExportRootPath;
            }

            if (WizardPages[previousPageIndex] is IExportFiles)
            {
                var app = (IExportFiles)WizardPages[previousPageIndex];
                _exportResult = app.ExportResult;
            }

        }

        /// <summary>
        /// Nextボタン クリック時に呼び出される。次ページのActionコード
        /// </summary>
        public override void NextPageAction(int pageIndex)
        {
            // SetFunctions and the UpdateMenu subscription run only while the page reports Setted
            // as false, which keeps the handler from being attached twice on repeated visits.
            if (WizardPages[pageIndex] is ISelectFunction)
            {
                var app = (ISelectFunction)WizardPages[pageIndex];
                //1回目だけ
                if (!app.Setted)
                {
                    app.SetFunctions(_groups);
                    app.UpdateMenuEvent += UpdateMenu;
                }

                //[前へ]を押下して遷移した場合、ファイル読み込みで選択したチェック状態から読み込まない
                if (!_isNewConfig)
                {
                    //Xmlを読込で変更になる時
                    foreach (Group g in _groups)
                    {
                        foreach (PluginSetting s in g.PluginList)
                        {
                            // The indexer needs every Idx in _newFileImport, which holds once
                            // PreviousPageAction has handled an ILoadFilePath page with a loaded
                            // configuration.
                            app.SetCheck(s.Idx, _newFileImport[s.Idx]);
                        }
                    }
                }
            }

            //独自の遷移ボタンを使いたいクラスがコントローラを登録する
            if (WizardPages[pageIndex] is IControlNavigation)
            {
                // The page receives this host as IControlNaviBtnHost and can then drive
                // IsCustomNaviBtn and the three button flags used by RefreshNaviBtn.
                var control = (IControlNavigation)WizardPages[pageIndex];
                control.RegisterHostNaviControl(this);
            }

            if (WizardPages[pageIndex] is IExportFiles)
            {
                var app = (IExportFiles)WizardPages[pageIndex];
                app.InstallerPath = _installerPath;
                app.ExportRootPath = _exportRootPath;

                //一次元配列に直す処理
                var files = new List<IFileImportExport>();
                // Only pages currently in WizardPages are collected, so a function unchecked
                // through UpdateMenu is not exported.
                foreach (KeyValuePair<int, IWizardPage> kvp in WizardPages)
                {
                    //Exportを使うクラスの場合、取り込んでいく
                    if(kvp.Value is IFileImportExport)
                    {
                        files.Add((IFileImportExport)kvp.Value);
                    }
                }
                app.ExportFiles = files.ToArray();//配列化して渡す
            }

            //完了ページで表示する文言を作成する
            if(WizardPages[pageIndex] is ICompletecs)
            {
                var app = (ICompletecs)WizardPages[pageIndex];
                // OK and Cancel get fixed messages; any other result gets the failure message
                // followed by the export's own message on a new line.
                if(_exportResult.result == DialogResult.OK)
                {
                    app.ComplateMessage = Resources.ComplateMessageOK;
                }
                else if (_exportResult.result == DialogResult.Cancel)
                {
                    app.ComplateMessage = Resources.CompleteMessageCancel;
                }
                else
                {
                    string msg = Resources.ComplateMessageFailed + System.Environment.NewLine + _exportResult.message;
                    app.ComplateMessage = msg;
                }
                
            }
        }

        /// <summary>
        /// Nextボタン クリック時に呼び出される。次ページInitialize前に呼ばれるActionコード
        /// 動的に作成したメニュー
        /// </summary>
        public override void JustBeforeNextPageAction(int pageIndex)
        {
            // Runs before the next page is initialized, so the sequence links can be disabled
            // before that page shows.
            if (WizardPages[pageIndex] is IMenuTreeControl)
            {
                IMenuTreeControl menuTree = (IMenuTreeControl)WizardPages[pageIndex];
                //すべてのラベルを無効化させる
                if (menuTree.IsMenuLinkDisabled)
                {
                    DisableAllLinkLabels();
                }
            }
        }

        /// <summary>
        /// Delegates unchanged to WizardHost.
        /// </summary>
        public override void LoadNextPage(int pageIndex, int previousPageIndex, bool savePreviousPage)
        {
            base.LoadNextPage(pageIndex, previousPageIndex, savePreviousPage);
        }
        #endregion

        /// <summary>
        /// 現在表示中のページが handler に登録されているかをチェックするロジック
        /// Finish ボタンクリック時に呼び出される
        /// 未入力のため無効の場合、処理が先に進まないようにする
        /// falseを返すこと
        /// </summary>
        /// <returns>Valid状態ならtrue</returns>
        protected override bool CheckPageIsValid()
        {
            //currentpageがtrueかどうかが最後に実行したWizardPageの状態
            if (!WizardPages.CurrentPage.IsValid)
            {
                // Only the current page's IsValid is consulted; earlier pages are not checked
                // again.
                return false;
            }

            return true;
        }

        /// <summary>
        /// キャンセルボタンのハンドラ
        /// ダイアログを開かないとこのイベントに入らない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The form closes only on Yes; No leaves the wizard where it was.
            if (MessageBox.Show(Resources.CloseMessage, Resources.CloseMessageTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (WizardPages.CurrentPage != null)
                {
                    // 現在表示中のページに対して cancel 処理を要求
                    //もし、Cancel通る時することがあれば、ここでする
                    WizardPages.CurrentPage.Cancel();
                }
                // Closing raises FormClosed, which disposes the plug-in pages.
                this.Close();
            }
        }

        #region WizardHostの終了処理

        private void WizardHost_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        /// <summary>
        /// フォームがクローズされるとき
        /// </summary>
        private void WizardHost_FormClosed(object sender, FormClosedEventArgs e)
        {
            //Groups全体
            if(_groups != null)
            {
                // Every loaded page is disposed through a cast to IDisposable, so plug-in pages
                // must implement it or the cast throws. Page is nulled so no disposed page stays
                // reachable from the settings.
                foreach (Group group in _groups)
                {
                    if(group.PluginList != null)
                    {
                        foreach (PluginSetting page in group.PluginList)
                        {
                            if (page.Page != null)
                            {
                                ((IDisposable)page.Page).Dispose();
                                page.Page = null;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// バージョンをWizardPageSetting.xmlファイルから取得する為に定義
        /// </summary>
        /// <param name="path"></param>
        public static void SaveSettings(string path, Group[] groups)
        {
            // Overwrites the file at path with the serialized groups; StreamWriter's default UTF-8
            // without a byte order mark matches what LoadSettings reads.
            using (var sw = new StreamWriter(path))
            {
                var serializer = new XmlSerializer(typeof(Group[]));
                serializer.Serialize(sw, groups);
            }
        }

        /// <summary>
        /// バージョンをWizardPageSetting.xmlファイルから取得する為に定義
        /// </summary>
        /// <param name="path"></param>
        public static Group[] LoadSettings(string path)
        {
            // Read and XML errors are not caught here and reach the constructor's handlers.
            Group[] groups = null;
            using (var sr = new StreamReader(path, new UTF8Encoding(false)))
            {
                var serializer = new XmlSerializer(typeof(Group[]));
                groups = (Group[])serializer.Deserialize(sr);
            }
            return groups;
        }

        
        /// <summary>
        /// メニュー項目に有効/無効を更新する。
        /// </summary>
        public void UpdateMenu(object sender, UpdateMenuEventArgs args)
        {
            // A page is found by group name plus page Title. Example: checking a function adds its
            // page under its Idx if absent, unchecking removes it, and the sequence labels are
            // then rebuilt.
            foreach (Group group in _groups)
            {
                if (group.name == args.group)
                {
                    foreach (PluginSetting setting in group.PluginList)
                    {
                        // Pages are matched by group name plus page Title, so titles must be
                        // unique within a group for the toggle to hit the intended page. A
                        // plug-in that failed to load has no page and is passed over.
                        if (setting.Page != null && setting.Page.Title == args.function)
                        {
                            if (args.Checked)
                            {
                                // The ContainsKey check keeps a repeated check event from adding
                                // the same Idx twice.
                                if (!WizardPages.ContainsKey(setting.Idx))
                                {
                                    WizardPages.Add(setting.Idx, setting.Page);
                                }
                            }
                            else
                            {
                                WizardPages.Remove(setting.Idx);
                            }
                            // InitSequenceLabels creates new label instances, so logging has to be
                            // attached again and the strings redrawn for the current page's new
                            // index.
                            this.SuspendLayout();
                            //ラベルのロジックはそのままにしておいて
                            //ラベルのインスタンスを作り直しているので、ログにラベル接続しなおさないといけない
                            InitSequenceLabels();
                            foreach (KeyValuePair<int, LinkLabel> kvp in _sequenceLabels)
                            {
                                _logger.AttachLinkLabelLogging(kvp.Value);
                            }
                            SequenceDrawStrings(WizardPages.IndexOf(WizardPages.CurrentPage));
                            this.ResumeLayout();
                        }
                    }
                }
            }

            
        }
        #region 独自のナビゲーションボタンを使いたいFormから呼ばれる処理
        /// <summary>
        /// 独自の遷移ボタンを使う場合はTrue
        /// </summary>
        public bool IsCustomNaviBtn { get; set; }

        /// <summary>
        /// UpdateNavigationをそのまま返す
        /// </summary>
        public override void UpdateNavigation()
        {
            // Next is first made enabled and visible so that neither branch below can leave it
            // hidden.
            btnNext.Enabled = true;
            btnNext.Visible = true;
            if (!IsCustomNaviBtn)
            {
                // In the standard mode Previous follows CanMovePrevious, and Next stays enabled
                // but reads as Finish on the last page.
                bool canMoveNext     = WizardPages.CanMoveNext;
                bool canMovePrevious = WizardPages.CanMovePrevious;

                btnPrevious.Enabled = canMovePrevious;

                // 次へ進むことが可能ならば
                if (canMoveNext)
                {
                    // Next ボタンのテキストを設定し、有効化する
                    btnNext.Text    = NextText;
                    btnNext.Enabled = true;
                }
                // 次に進むことができない（つまり現在のページは最終ページである）時
                else
                {
                    // Finish ボタンのテキストを設定し、表示する
                    btnNext.Text    = FinishText;
                    btnNext.Visible = true;
                }
            }
            else
            {
                // In custom mode the three flags set by the page override everything above,
                // including Cancel.
                RefreshNaviBtn();
            }
            
        }

        /// <summary>
        /// プログラムから遷移ボタンのenabled設定をする
        /// </summary>
        public void RefreshNaviBtn()
        {
            btnCancel.Enabled = this.CancelBtnEnabled;
            btnNext.Enabled = this.NextBtnEnabled;
            btnPrevious.Enabled = this.PreviousBtnEnabled;
        }

        /// <summary>
        /// キャンセルボタン有効/無効
        /// </summary>
        public bool CancelBtnEnabled { get; set; }

        /// <summary>
        /// 次へボタン有効/無効
        /// </summary>
        public bool NextBtnEnabled { get; set; }

        /// <summary>
        /// 前へボタン有効/無効
        /// </summary>
        public bool PreviousBtnEnabled { get; set; }
        #endregion


        #region タイトルバーメニュー

        /// <summary>
        /// 独自のメニューを追加する。
        /// </summary>
        private void AppendTitleMenu()
        {
            // With bRevert false, GetSystemMenu returns the window's own menu for changing instead
            // of restoring the default.
            IntPtr hMenu = GetSystemMenu(Handle, false);

            //メニュー項目数を返してもらい、それにネコートすると、末尾に追加される。
            uint itemIdx = (uint)GetMenuItemCount(hMenu);

            //セパレータ
            #region Separator
            var sepItem = new MENUITEMINFO();
            sepItem.cbSize = (uint)Marshal.SizeOf(sepItem);
            sepItem.fMask = MIIM_FTYPE;
            sepItem.fType = MFT_SEPARATOR;
            InsertMenuItem(hMenu, itemIdx, true, ref sepItem);
            itemIdx++;
            #endregion Separator

            //バージョン
            #region Version
            var menuItem = new MENUITEMINFO();
            menuItem.cbSize = (uint)Marshal.SizeOf(menuItem);
            // fType is not in the mask, so the item is created as a plain string item with
            // MENU_VERSION as its command id.
            menuItem.fMask = MIIM_STRING | MIIM_ID;
            menuItem.wID = MENU_VERSION;
            menuItem.dwTypeData = Resources.MenuVersion;
            InsertMenuItem(hMenu, itemIdx, true, ref menuItem);
            itemIdx++;
            #endregion Version
        }

        /// <summary>
        /// WndProcのオーバーライド
        /// </summary>
        protected override void WndProc(ref Message m)
        {

            // Choosing a system-menu item sends WM_SYSCOMMAND with the item's id in WParam.
            const uint WM_SYSCOMMAND = 0x0112;
            const uint SYSCOMMAND_ABOUT = 0x0001;

            switch (m.Msg)
            {
                //メッセージがWM_SYSCOMMANDならば
                case (int)WM_SYSCOMMAND:

                    // Only the id given to the version item in AppendTitleMenu opens the About
                    // box; any other system command falls through unchanged.
                    uint idx = (uint)(int)m.WParam;
                    //独自に追加したメニュー以外の場合は終了。
                    if (idx != SYSCOMMAND_ABOUT)
                    {
                        break;
                    }

                    //ダイアログを表示
                    using (AboutBox about = new AboutBox()) {
                        about.ShowDialog(); 
                    }
                    // After the dialog closes the message still goes on to base.WndProc like every
                    // other message.
                    break;
            }
            //基本処理
            base.WndProc(ref m);
        }
        #endregion
    }
}
