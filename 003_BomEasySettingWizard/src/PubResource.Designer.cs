namespace BomEasySettingWizard {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PubResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PubResource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BomEasySettingWizard.PubResource", typeof(PubResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   かんたん設定のルートフォルダ名のローカライズされた文字列を検索します。
        /// </summary>
        public static string BomEasySettingsRootFolderName {
            get {
                return ResourceManager.GetString("BomEasySettingsRootFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-コンピュータ形式エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ComputerFormatError {
            get {
                return ResourceManager.GetString("ComputerFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   確認 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   %1%をコピーします。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CopyInfo {
            get {
                return ResourceManager.GetString("CopyInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap DlgFlDir {
            get {
                object obj = ResourceManager.GetObject("DlgFlDir", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-ダウンキャスト処理失敗 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DownCastInterface {
            get {
                return ResourceManager.GetString("DownCastInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap Information32 {
            get {
                object obj = ResourceManager.GetObject("Information32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   [Linux]{0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InstanceLinuxComputer {
            get {
                return ResourceManager.GetString("InstanceLinuxComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [ローカル]{0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InstanceLocalComputer {
            get {
                return ResourceManager.GetString("InstanceLocalComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [リモート]{0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InstanceRemoteComputer {
            get {
                return ResourceManager.GetString("InstanceRemoteComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [不明] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InstanceUnknown {
            get {
                return ResourceManager.GetString("InstanceUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [Vmware]{0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InstanceVmwareComputer {
            get {
                return ResourceManager.GetString("InstanceVmwareComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-メールアドレス形式エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MailAddressFormatError {
            get {
                return ResourceManager.GetString("MailAddressFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-ネットワークコンピュータ選択ダイアログエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NetworkComputerSelectDialogError {
            get {
                return ResourceManager.GetString("NetworkComputerSelectDialogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-未変更警告 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotChangeError {
            get {
                return ResourceManager.GetString("NotChangeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-ファイルを見つけることができません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotFoundExistFile {
            get {
                return ResourceManager.GetString("NotFoundExistFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-フォルダを見つけることができません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotFoundExistFolder {
            get {
                return ResourceManager.GetString("NotFoundExistFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-数値範囲エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NumericRangeError {
            get {
                return ResourceManager.GetString("NumericRangeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-パスワード未入力エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PasswordEmptyError {
            get {
                return ResourceManager.GetString("PasswordEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-パスワード暗号化失敗 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PasswordEncryptError {
            get {
                return ResourceManager.GetString("PasswordEncryptError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-ポート形式エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PortFormatError {
            get {
                return ResourceManager.GetString("PortFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-BOM接続ポート形式エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PortFormatErrorForBom {
            get {
                return ResourceManager.GetString("PortFormatErrorForBom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-保存 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SaveData {
            get {
                return ResourceManager.GetString("SaveData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   %1%を保存しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SaveFileLog {
            get {
                return ResourceManager.GetString("SaveFileLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-サーバー未入力エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ServerEmptyError {
            get {
                return ResourceManager.GetString("ServerEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-サーバー形式エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ServerFormatError {
            get {
                return ResourceManager.GetString("ServerFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BomEasySettingWizard-ユーザー未入力エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserEmptyError {
            get {
                return ResourceManager.GetString("UserEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap Warning32 {
            get {
                object obj = ResourceManager.GetObject("Warning32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
