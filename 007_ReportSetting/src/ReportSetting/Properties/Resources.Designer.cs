namespace ReportSetting.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ReportSetting.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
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
        ///   System.Drawing.Icon 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon MainIcon {
            get {
                object obj = ResourceManager.GetObject("MainIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MainIcon1 {
            get {
                object obj = ResourceManager.GetObject("MainIcon1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   「DB名を入力してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrDBNameEmpty {
            get {
                return ResourceManager.GetString("MsgErrDBNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DBサーバ名を入力してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrDBServerNameEmpty {
            get {
                return ResourceManager.GetString("MsgErrDBServerNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「テーブル名を入力してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrDBTableNameEmpty {
            get {
                return ResourceManager.GetString("MsgErrDBTableNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたテーブル名は、16文字を超えています。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrDBTableNameLengthOver {
            get {
                return ResourceManager.GetString("MsgErrDBTableNameLengthOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザ名を入力してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrDBUserEmpty {
            get {
                return ResourceManager.GetString("MsgErrDBUserEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたライセンスキーは無効です。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrLicenseKeyInvalid {
            get {
                return ResourceManager.GetString("MsgErrLicenseKeyInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたライセンスキーはレポートのものではありません。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrLicenseKeyNotReport {
            get {
                return ResourceManager.GetString("MsgErrLicenseKeyNotReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたライセンスキーはすでに使用済みです。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrLicenseKeyUsed {
            get {
                return ResourceManager.GetString("MsgErrLicenseKeyUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「現在のライセンスキーは評価版であるため、更新できません。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrLicenseKeyUsedEvaluation {
            get {
                return ResourceManager.GetString("MsgErrLicenseKeyUsedEvaluation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「すでに設定定義ツールが起動しています。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrMUTEX_CREATED {
            get {
                return ResourceManager.GetString("MsgErrMUTEX_CREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「設定対象が選択されていません。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgErrNoSelectItem {
            get {
                return ResourceManager.GetString("MsgErrNoSelectItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「取得条件設定に失敗しました。
        ///ログファイルを確認してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgInfoSaveTerm {
            get {
                return ResourceManager.GetString("MsgInfoSaveTerm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ヶ月」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgInfoTermUnit {
            get {
                return ResourceManager.GetString("MsgInfoTermUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「設定を破棄すると、入力値は保存されません。
        ///  終了しますか?」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgWarnCancel {
            get {
                return ResourceManager.GetString("MsgWarnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「指定したテーブル名は長すぎます。テーブル名をフォームから修正してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgWarnDBTableNameRegexUnmatch {
            get {
                return ResourceManager.GetString("MsgWarnDBTableNameRegexUnmatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「存在しないインスタンスが含まれます。
        ///一致するものを選択し直してください。」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string MsgWarnNoInstance {
            get {
                return ResourceManager.GetString("MsgWarnNoInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「評価版」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string PRODUCT_EVALUATION {
            get {
                return ResourceManager.GetString("PRODUCT_EVALUATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「製品版」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string PRODUCT_REGULAR {
            get {
                return ResourceManager.GetString("PRODUCT_REGULAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「未登録」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string PRODUCT_UNREGISTERED {
            get {
                return ResourceManager.GetString("PRODUCT_UNREGISTERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap SideImage {
            get {
                object obj = ResourceManager.GetObject("SideImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   「契約期限 」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string STRING_EXPIRATIONDATE {
            get {
                return ResourceManager.GetString("STRING_EXPIRATIONDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「【期限切れ】」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string STRING_EXPIRATIONDATE_EXPIRED {
            get {
                return ResourceManager.GetString("STRING_EXPIRATIONDATE_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラー」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string Type_Error {
            get {
                return ResourceManager.GetString("Type_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「警告」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string Type_Warning {
            get {
                return ResourceManager.GetString("Type_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「評価版」のような、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string VALUE_LICENSEKEY_EVALUATION {
            get {
                return ResourceManager.GetString("VALUE_LICENSEKEY_EVALUATION", resourceCulture);
            }
        }
    }
}
