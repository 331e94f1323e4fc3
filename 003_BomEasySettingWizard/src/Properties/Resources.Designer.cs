namespace BomEasySettingWizard.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BomEasySettingWizard.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   {0}を終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplicationEndLog {
            get {
                return ResourceManager.GetString("ApplicationEndLog", resourceCulture);
            }
        }

        /// <summary>
        ///   {0}を開始しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplicationStartLog {
            get {
                return ResourceManager.GetString("ApplicationStartLog", resourceCulture);
            }
        }

        /// <summary>
        ///   {0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Application_ErrorMessage {
            get {
                return ResourceManager.GetString("Application_ErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   スレッドで例外が発生しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Application_ThreadException {
            get {
                return ResourceManager.GetString("Application_ThreadException", resourceCulture);
            }
        }

        /// <summary>
        ///   処理されない例外が発生しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Application_UnhandledException {
            get {
                return ResourceManager.GetString("Application_UnhandledException", resourceCulture);
            }
        }

        /// <summary>
        ///   {0}のインストーラ({1}フォルダ)を含むフォルダを選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BOMFolderSelectDescription {
            get {
                return ResourceManager.GetString("BOMFolderSelectDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   選択したフォルダに{0}のインストーラ({1})がありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BOMFolderSelectNotExistsMsi {
            get {
                return ResourceManager.GetString("BOMFolderSelectNotExistsMsi", resourceCulture);
            }
        }

        /// <summary>
        ///   インストーラのフォルダ: {0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BOMInstallerSelectPath {
            get {
                return ResourceManager.GetString("BOMInstallerSelectPath", resourceCulture);
            }
        }

        /// <summary>
        ///   読み込む設定パッケージのフォルダを選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BOMSettingFileDirectorySelect {
            get {
                return ResourceManager.GetString("BOMSettingFileDirectorySelect", resourceCulture);
            }
        }

        /// <summary>
        ///   BOMのインストーラファイルの場所をレジストリから取得できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BomInstallRegistryError {
            get {
                return ResourceManager.GetString("BomInstallRegistryError", resourceCulture);
            }
        }

        /// <summary>
        ///   {0}を含むフォルダ: に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BomInstallerPathSelectLabel {
            get {
                return ResourceManager.GetString("BomInstallerPathSelectLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージの作成を中止しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BomSettingFilesCancelled {
            get {
                return ResourceManager.GetString("BomSettingFilesCancelled", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージの作成に失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BomSettingFilesCreateError {
            get {
                return ResourceManager.GetString("BomSettingFilesCreateError", resourceCulture);
            }
        }

        /// <summary>
        ///   {0} / {1} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BomSettingFilesProgress {
            get {
                return ResourceManager.GetString("BomSettingFilesProgress", resourceCulture);
            }
        }

        /// <summary>
        ///   完了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BtnFinishText {
            get {
                return ResourceManager.GetString("BtnFinishText", resourceCulture);
            }
        }

        /// <summary>
        ///   次へ(&N) > に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BtnNextText {
            get {
                return ResourceManager.GetString("BtnNextText", resourceCulture);
            }
        }

        /// <summary>
        ///   処理を中止します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelBackroundWorker {
            get {
                return ResourceManager.GetString("CancelBackroundWorker", resourceCulture);
            }
        }

        /// <summary>
        ///   ウィザードを終了しますか? に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CloseMessage {
            get {
                return ResourceManager.GetString("CloseMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   確認 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CloseMessageTitle {
            get {
                return ResourceManager.GetString("CloseMessageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージの作成に失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ComplateMessageFailed {
            get {
                return ResourceManager.GetString("ComplateMessageFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージを作成しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ComplateMessageOK {
            get {
                return ResourceManager.GetString("ComplateMessageOK", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージの作成を中止しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CompleteMessageCancel {
            get {
                return ResourceManager.GetString("CompleteMessageCancel", resourceCulture);
            }
        }

        /// <summary>
        ///   処理の結果です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CompleteSubTitle {
            get {
                return ResourceManager.GetString("CompleteSubTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   完了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CompleteTitle {
            get {
                return ResourceManager.GetString("CompleteTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   フォルダがすでに存在します。({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DirectoryExistsError {
            get {
                return ResourceManager.GetString("DirectoryExistsError", resourceCulture);
            }
        }

        /// <summary>
        ///   フォルダが見つかりません。({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DirectoryNotFound {
            get {
                return ResourceManager.GetString("DirectoryNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   フォルダを入力してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DirectoryPathEmptyError {
            get {
                return ResourceManager.GetString("DirectoryPathEmptyError", resourceCulture);
            }
        }

        /// <summary>
        ///   出力先フォルダ: {0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EasySettingSaveFolderPath {
            get {
                return ResourceManager.GetString("EasySettingSaveFolderPath", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージの出力先フォルダを選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EasySettingSavePathDescription {
            get {
                return ResourceManager.GetString("EasySettingSavePathDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   {0}はすでに起動しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExistProcess {
            get {
                return ResourceManager.GetString("ExistProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   見つかりません。({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExistsError {
            get {
                return ResourceManager.GetString("ExistsError", resourceCulture);
            }
        }

        /// <summary>
        ///   選択したフォルダは設定パッケージではありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExistsLoadError {
            get {
                return ResourceManager.GetString("ExistsLoadError", resourceCulture);
            }
        }

        /// <summary>
        ///   機能の設定を書き出せません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportFileError {
            get {
                return ResourceManager.GetString("ExportFileError", resourceCulture);
            }
        }

        /// <summary>
        ///   binフォルダをコピーします。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportSequenceCopyBinFolder {
            get {
                return ResourceManager.GetString("ExportSequenceCopyBinFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   インストーラをコピーします。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportSequenceCopyInstaller {
            get {
                return ResourceManager.GetString("ExportSequenceCopyInstaller", resourceCulture);
            }
        }

        /// <summary>
        ///   インストールバッチをコピーします。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportSequenceCopyInstanllbat {
            get {
                return ResourceManager.GetString("ExportSequenceCopyInstanllbat", resourceCulture);
            }
        }

        /// <summary>
        ///   出力フォルダを作成します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportSequenceMakeRootFolder {
            get {
                return ResourceManager.GetString("ExportSequenceMakeRootFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   各機能の設定を書き出します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ExportSequencePageData {
            get {
                return ResourceManager.GetString("ExportSequencePageData", resourceCulture);
            }
        }

        /// <summary>
        ///   ファイルが見つかりません。({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   機能を1つ以上選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FunctionNoneSelectError {
            get {
                return ResourceManager.GetString("FunctionNoneSelectError", resourceCulture);
            }
        }

        /// <summary>
        ///   設定する機能を選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FunctionSubTitle {
            get {
                return ResourceManager.GetString("FunctionSubTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   機能の選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FunctionTitle {
            get {
                return ResourceManager.GetString("FunctionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   {0}を{1}にコピーできません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string InstallerCopyError {
            get {
                return ResourceManager.GetString("InstallerCopyError", resourceCulture);
            }
        }

        /// <summary>
        ///   新しく作成するか、既存の設定パッケージを読み込むかを選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoadSubTitle {
            get {
                return ResourceManager.GetString("LoadSubTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   設定の読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoadTitle {
            get {
                return ResourceManager.GetString("LoadTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   ログの設定を読み込めません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoggerInitializeError {
            get {
                return ResourceManager.GetString("LoggerInitializeError", resourceCulture);
            }
        }

        /// <summary>
        ///   エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoggerInitializeErrorTitle {
            get {
                return ResourceManager.GetString("LoggerInitializeErrorTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   バージョン情報(&A)... に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MenuVersion {
            get {
                return ResourceManager.GetString("MenuVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   すでに起動しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MultiplexStartupError {
            get {
                return ResourceManager.GetString("MultiplexStartupError", resourceCulture);
            }
        }

        /// <summary>
        ///   警告 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MultiplexStartupErrorTitle {
            get {
                return ResourceManager.GetString("MultiplexStartupErrorTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   プラグインを読み込めません。({0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PluginLoadError {
            get {
                return ResourceManager.GetString("PluginLoadError", resourceCulture);
            }
        }

        /// <summary>
        ///   プラグインを作成できません。({0} {1}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PluginNoInterface {
            get {
                return ResourceManager.GetString("PluginNoInterface", resourceCulture);
            }
        }

        /// <summary>
        ///   プラグインが見つかりません。({0} {1}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PluginNotExists {
            get {
                return ResourceManager.GetString("PluginNotExists", resourceCulture);
            }
        }

        /// <summary>
        ///   設定パッケージを作成しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveProgressSubTitle {
            get {
                return ResourceManager.GetString("SaveProgressSubTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   作成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveProgressTitle {
            get {
                return ResourceManager.GetString("SaveProgressTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   インストーラのフォルダと出力先を指定してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveSubTitle {
            get {
                return ResourceManager.GetString("SaveSubTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   出力先 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveTitle {
            get {
                return ResourceManager.GetString("SaveTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   {0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SoftwareNameNoneSR {
            get {
                return ResourceManager.GetString("SoftwareNameNoneSR", resourceCulture);
            }
        }

        /// <summary>
        ///   {0} {1} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SoftwareNameSR {
            get {
                return ResourceManager.GetString("SoftwareNameSR", resourceCulture);
            }
        }

        /// <summary>
        ///   予期しないエラーが発生しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnexpectedException {
            get {
                return ResourceManager.GetString("UnexpectedException", resourceCulture);
            }
        }
    }
}
