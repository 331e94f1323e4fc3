/*
 * Turns a command-line mail request into prepared state on Cmd plus a YAML mail settings file. The
 * constructor resolves the working, log, selector, HTTPS ini, error and retry paths from settings,
 * expanding $(name) references with values read from a registry variables key. Warm expands the
 * same references in every parameter value. Check rewrites the parsed arguments into the target
 * mail module's syntax through the nested IMailToMxMail converter. Run moves control options out
 * of the parameter set onto Cmd properties and exports the rest. Variables must be filled before
 * any path is expanded, which is why the constructor loads it first.
 */
using BomRouteSelectorKicker.Arguments;
using BomRouteSelectorKicker.Config;
using BomRouteSelectorKicker.Extensions;
using BomRouteSelectorKicker.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BomRouteSelectorKicker.Commands
{

    public class Convert : Command
    {

        /// <summary>
        /// Registry path, under HKEY_LOCAL_MACHINE, whose values become the $(name) substitutions.
        /// When the Product setting upper-cases to BOMW6, the key is looked up under Wow6432Node,
        /// the 32-bit registry view on 64-bit Windows.
        /// </summary>
        private static string VariablesPath
        {
            get
            {
                string path = @"SOFTWARE\";
                string product = Settings.Default.Product.ToUpper(CultureInfo.CurrentCulture);
                if (product.Equals("BOMW6")) { path += @"Wow6432Node\"; }
                path += @"SAY Technologies\" + product + @"\Agent\Variables";
                return path;
            }
        }
        /// <summary>
        /// The product install folder with "bin" appended. An empty result is passed through
        /// unchanged, so a missing install yields an empty string rather than a bare "bin".
        /// </summary>
        private static string BomBinPath
        {
            get
            {
                string binPath = BomPath;
                if (!String.IsNullOrEmpty(binPath))
                {
                    binPath = Path.Combine(binPath, @"bin");
                }
                return binPath;
            }
        }
        /// <summary>
        /// Finds the install folder from the uninstall entry named by the ProductCode setting, and
        /// uses the same Wow6432Node rule as VariablesPath. Returns an empty string when that key
        /// or its InstallLocation value is missing. Otherwise it returns InstallLocation joined
        /// with the upper-cased product name.
        /// </summary>
        private static string BomPath
        {
            get
            {
                string binPath = string.Empty;
                string uninstallPath = @"SOFTWARE\";
                string product = Settings.Default.Product.ToUpper(CultureInfo.CurrentCulture);
                string productCode = Settings.Default.ProductCode;
                if (product.Equals("BOMW6")) { uninstallPath += @"Wow6432Node\"; }
                uninstallPath += @"Microsoft\Windows\CurrentVersion\Uninstall\" + productCode;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallPath);
                if (key == null) { return string.Empty; }

                // BOMインストールチェック
                object regVal = key.GetValue("InstallLocation");
                if (regVal != null)
                {
                    binPath = Path.Combine(regVal.ToString(), product);
                }
                return binPath;
            }
        }
        /// <summary>
        /// The paths below are all fixed in the constructor and have already had $(name) expansion
        /// applied.
        /// </summary>
        private string WorkDir { get; set; }
        private string SelectorPath { get; set; }
        private string HttpIniPath { get; set; }
        private string ErrOutPath { get; set; }
        private string LogOutPath { get; set; }
        private string RetryIniPath { get; set; }
        private RetryIni RetryIni { get; set; }

        /// <summary>
        /// Order matters here: InitializeVariables runs before the first ParseVariables call,
        /// otherwise every $(name) reference would stay unexpanded.
        /// </summary>
        public Convert(BomSelectorCmd cmd) : base(cmd)
        {
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            Variables = new Dictionary<string, string>();
            InitializeVariables();

            // An empty WorkDir setting falls back to the folder holding the running assembly, and
            // the folder is created if absent. Creation failures propagate out of the constructor.
            string dir = Settings.Default.WorkDir;
            if (String.IsNullOrEmpty(dir)) { dir = exeDir; }
            WorkDir = ParseVariables(dir);
            if (!Directory.Exists(WorkDir))
            {
                try { Directory.CreateDirectory(WorkDir); }
                catch(Exception) { throw; }
            }

            // ログフォルダ
            dir = Path.Combine(WorkDir, @"log");
            if (!Directory.Exists(dir))
            {
                try { Directory.CreateDirectory(dir); }
                catch (Exception) { throw; }
            }
            LogOutPath = dir;

            // セレクタパス
            dir = Settings.Default.SelectorPath;
            // The selector folder falls back to the assembly folder in the same way. The
            // executable name from settings is then appended to it.
            if (String.IsNullOrEmpty(dir)) { dir = exeDir; }
            dir = ParseVariables(dir);
            SelectorPath = Path.Combine(dir, Settings.Default.SelectorExe);

            // HTTP設定パス
            dir = ParseVariables(Settings.Default.HttpIni);
            HttpIniPath = dir;

            // エラー時出力パス
            dir = ParseVariables(Settings.Default.ErrOut);
            ErrOutPath = dir;

            // リトライ設定パス
            dir = ParseVariables(Settings.Default.RetryIni);
            RetryIniPath = dir;
            // The retry ini is read once here. Run later copies its append subject, timeout and
            // delete interval onto Cmd.
            RetryIni = RetryIni.Create(RetryIniPath);
            RetryIni.Initialize();

            // Joins only the integer entries of SmtpErrorIgnores with commas. For example, {"550",
            // "x", "421"} becomes "550,421", and no valid entries gives an empty string.
            Cmd.ErrorIgnores = string.Empty;
            dir = string.Empty;
            foreach ( var ignore in Settings.Default.SmtpErrorIgnores) {
                int ignoreCode = 0;
                if ( int.TryParse(ignore, out ignoreCode)) {
                    if ( !string.IsNullOrEmpty(dir) ) {
                        dir += ",";
                    }
                    dir += ignore;
                }
            }
            Cmd.ErrorIgnores = dir;
        }

        public override string CommandName => CmdConv;

        /// <summary>
        /// Registry variable values keyed by value name. The constructor fills it and
        /// ParseVariables reads it.
        /// </summary>
        protected Dictionary<string, string> Variables { get; private set; }

        /// <summary>
        /// コマンド実行前の準備
        /// </summary>
        public override void Warm()
        {
            // Replaces every value of every parameter with its $(name)-expanded form and writes
            // the list back under the same key.
            foreach (KeyValuePair<string, List<string>> item in Cmd.GetParameters)
            {
                var parseValueList = new List<string>();
                foreach (var value in item.Value)
                {
                    var parseValue = ParseVariables(value);
                    parseValueList.Add(parseValue);
                }
                Cmd.SetParam(item.Key, parseValueList);
            }
        }

        /// <summary>
        /// Only the SmtpModule value "MxMail.exe" is converted. Its result decides the return
        /// value, and the converted arguments are copied back onto Cmd. A local copy is needed
        /// because a property cannot be passed by ref. Any other module only records its path in
        /// ApplicationPath and reports false.
        /// </summary>
        public override bool Check()
        {
            bool ret = true;
            if ( Settings.Default.SmtpModule.Equals("MxMail.exe"))
            {
                Cmd.SelectorPath = SelectorPath;
                var converter = new IMailToMxMail(BomBinPath);
                var cmd = Cmd;
                ret = converter.Convert(ref cmd);
                Cmd = cmd;
            }
            else
            {
                Cmd.ApplicationPath = Settings.Default.SmtpModule;
                ret = false;
            }
            return ret;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ロジック変更になるので対応しない")]
        public override int Run()
        {
            // Keys removed from this dictionary are left out of the exported YAML. The
            // Cmd.HasParam and GetValue calls below still decide the Cmd properties.
            var parameters = Cmd.GetParameters;
            
            // 不要なパラメータを除外する
            var removeKey = CommandName;
            if (parameters.ContainsKey(removeKey)) { parameters.Remove(removeKey); }
            removeKey = "nowarn";
            if (parameters.ContainsKey(removeKey)) { parameters.Remove(removeKey); }
            
            parameters.TryRemove("filesearchregex");
            parameters.TryRemove("https");
            parameters.TryRemove("smtp");
            parameters.TryRemove("subject");
            parameters.TryRemove("noerrorfolder");
            parameters.TryRemove("postresoucepath");

            // Httpsini
            string key = "ini";
            if (Cmd.HasParam(key) == true)
            {
                Cmd.HttpsIniPath = Cmd.GetValue(key);
                if (parameters.ContainsKey(key)) { parameters.Remove(key); }
            }
            else
            {
                Cmd.HttpsIniPath = HttpIniPath;
            }

            // File
            key = "file";
            // A file path is kept only when a folder is also given. Otherwise FilePath is empty
            // and "file" is dropped from the export.
            if (Cmd.HasParam(key) == true && Cmd.HasParam("folder") == true)
            {
                Cmd.FilePath = Cmd.GetValue(key);
                if (parameters.ContainsKey(key)) { parameters.Remove(key); }
            }
            else
            {
                Cmd.FilePath = string.Empty;
                parameters.Remove(key);
            }

            // Folder
            if (Cmd.HasParam("folder") == true || Cmd.HasParam("cabin") == true)
            {
                // When both are present, "folder" wins over "cabin".
                key = Cmd.HasParam("folder") ? "folder" : "cabin";
                Cmd.FolderPath = Cmd.GetValue(key);
                if (parameters.ContainsKey(key)) { parameters.Remove(key); }
            }
            else
            {
                Cmd.FolderPath = string.Empty;
            }

            // deltype
            key = "deltype";
            // Maps the numeric codes 0, 1 and 2 to the lower-case DelType names, so "--deltype 1"
            // gives "always". Any other number gives "none". A non-numeric value leaves DelType
            // unchanged, though the key is still removed. With no deltype option at all, the value
            // is "Success".
            if (Cmd.HasParam(key) == true)
            {
                var val = Cmd.GetValue(key);
                int code = 2;
                if (int.TryParse(val, out code))
                {
                    var delType = DelType.None.ToString();
                    switch ((DelType)code)
                    {
                        case DelType.Success:
                            delType = DelType.Success.ToString();
                            break;
                        case DelType.Always:
                            delType = DelType.Always.ToString();
                            break;
                        case DelType.None:
                            delType = DelType.None.ToString();
                            break;
                        default:
                            break;
                    }
                    Cmd.DelType = delType.ToLower(CultureInfo.CurrentCulture);
                }
                parameters.Remove(key);
            }
            else
            {
                Cmd.DelType = DelType.Success.ToString();
            }

            // Error time save path
            key = "eout";
            if (Cmd.HasParam(key) == true)
            {
                Cmd.ErrorOutDirectoryPath = Cmd.GetValue(key);
                if (parameters.ContainsKey(key)) { parameters.Remove(key); }
            }
            else
            {
                Cmd.ErrorOutDirectoryPath = ErrOutPath;
            }
            // Strips surrounding quotes and trailing backslashes, so "\\server\share\" becomes
            // "\\server\share".
            Cmd.ErrorOutDirectoryPath = Cmd.ErrorOutDirectoryPath.TrimStart('"').TrimEnd('"').TrimEnd('\\');
            if (!Directory.Exists(Cmd.ErrorOutDirectoryPath))
            {
                try { Directory.CreateDirectory(Cmd.ErrorOutDirectoryPath); }
                catch (Exception) { throw; }
            }

            // 不正なアタッチファイルパラメータ省略
            key = "a";
            // An attachment key with no values is dropped so that an empty list is not exported.
            if (parameters.ContainsKey(key) && parameters[key].Count == 0)
            {
                parameters.Remove(key);
            }

            // Retry Title
            key = "s";
            // Builds a file-name-safe retry title from the retry ini's append subject plus the
            // subject. Path-illegal characters and spaces are replaced with InvalidPathCharConv.
            // For example, prefix "R_", subject "a/b c" and replacement "_" give "R_a_b_c".
            if (Cmd.HasParam(key) == true)
            {
                string retryChar = Settings.Default.InvalidPathCharConv;
                string subject = $"{RetryIni.GeneralAppendSubject}{Cmd.GetValue(key)}";
                subject = subject.Replace("\\", retryChar)
                                 .Replace("/", retryChar)
                                 .Replace(":", retryChar)
                                 .Replace("*", retryChar)
                                 .Replace("?", retryChar)
                                 .Replace("\"", retryChar)
                                 .Replace(" ", retryChar)
                                 .Replace("|", retryChar)
                                 .Replace("<", retryChar)
                                 .Replace(">", retryChar);
                Cmd.RetrySubject = subject;  // -s は一時出力ファイル作成のため削除しない
            }
            else
            {
                Cmd.RetrySubject = string.Empty;
            }

            // ①--filesearchregexパラメータの存在チェックと格納
            GetFileSearchRegexParameter(Cmd);

            // ②--subject a-subject -subject b-subjectのパラメータの存在チェックと格納
            GetSubjectParameter(Cmd);

            // ③--noerrorfolderパラメータの存在チェックと格納
            GetNoErrorFolderParameter(Cmd);

            // ④ポストリソースパスパスの存在チェックと格納
            GetPostResoucePath(Cmd);

            // Test
            key = "Test";
            if ( Cmd.HasParam(key) == true )
            {
                // Test mode overwrites the exported subject and message with fixed settings
                // values. The "Test" key itself is then removed.
                SetTestParameter(parameters);
                parameters.Remove(key);
            }

            // Retry設定
            Cmd.RetryAppendSubject = RetryIni.GeneralAppendSubject;
            Cmd.RetryTimeOut = RetryIni.GeneralRetryTimeout;
            Cmd.ForceDeleteTimeSpan = RetryIni.GeneralDeleteInterval;
            Cmd.TempWorkDir = WorkDir;
            try
            {
                // Log, mail settings and curl config paths are all derived from FilePrefix and the
                // working folder. Only the mail settings file is written here, holding the
                // parameters that remain after the removals above.
                Cmd.LogFilePath = Path.Combine(LogOutPath, Cmd.FilePrefix + ".log");
                Cmd.MailSettingPath = Path.Combine(WorkDir, Cmd.MailSettingYaml);
                Cmd.CurlParameterFile = Path.Combine(WorkDir, Cmd.FilePrefix + @"_curl.conf");
                YamlMailSetting.Export(Cmd.MailSettingPath, parameters);
            }
            catch (Exception) { throw; }

            return 0;
        }

        /// <summary>
        /// Test用パラメータのセット（固定値としてTestSMTPに渡す）
        /// </summary>
        /// <param name="parameters"></param>
        private static void SetTestParameter(Dictionary<string, List<string>> parameters)
        {
            // The message gets two entries: the configured test text with a trailing newline, and
            // a creation timestamp in the current culture's format.
            parameters["s"] = new List<string>() { Settings.Default.TestSMTPTitle };
            parameters["m"] = new List<string>()
                {   Settings.Default.TestSMTPMessage + "\n",
                    @"Create DateTime : " + DateTime.Now.ToString(),
                };
        }

        /// <summary>
        /// $(変数名) をレジストリの変数値に置換する
        /// </summary>
        /// <param name="valStr"></param>
        /// <returns></returns>
        private string ParseVariables(string valStr)
        {
            // The greedy first group makes each pass match the rightmost $(name) in the string. At
            // most three passes run, so at most three references are expanded, working leftward. A
            // known name is replaced by its registry value and an unknown one is left as written.
            // For example, "$(Root)\work" with Root set to "D:\data" becomes "D:\data\work". A
            // substituted value that itself contains $(...) can be expanded by a later pass.
            var variableRegex = new Regex(@"(.*)(\$\([^\)]+\))(.*)");
            var nameRegex = new Regex(@"\$\(([^\)]+)\)");
            string parseStr = valStr;
            for (int i = 0; i != 3; i++)
            {
                string head = string.Empty;
                var matchVariable = variableRegex.Match(parseStr);
                if ( !matchVariable.Success) { break; }

                head = matchVariable.Groups[1].Value;
                var variable = matchVariable.Groups[2].Value;
                var matchName = nameRegex.Match(variable);
                if (matchName.Success)
                {
                    var name = matchName.Groups[1].Value;
                    if (Variables.ContainsKey(name))
                    {
                        head += Variables[name];
                    }
                    else
                    {
                        head += variable;
                    }
                }
                head += matchVariable.Groups[3].Value;
                parseStr = head;
            }
            return parseStr;
        }

        /// <summary>
        /// ①--filesearchregexパラメータの存在チェック
        /// </summary>
        /// <param name="cmd"></param>
        private void GetFileSearchRegexParameter(BomSelectorCmd cmd)
        {
            // FileSearchRegex is always reset first, so a missing option yields an empty string
            // and never a stale value.
            string key = "filesearchregex";
            cmd.FileSearchRegex = string.Empty;
            if (Cmd.HasParam(key) == true)
            {
                cmd.FileSearchRegex = Cmd.GetValue(key);
            }
        }

        /// <summary>
        /// ②--subject a-subject -subject b-subjectのパラメータの存在チェック
        /// </summary>
        /// <param name="cmd"></param>
        private void GetSubjectParameter(BomSelectorCmd cmd)
        {
            string key = "subject";
            cmd.Subject = string.Empty;
            if (Cmd.HasParam(key) == true)
            {
                cmd.Subject = Cmd.GetValue(key);
            }
        }

        /// <summary>
        /// ③--noerrorfolderパラメータのの存在チェック
        /// </summary>
        /// <param name="cmd"></param>
        private void GetNoErrorFolderParameter(BomSelectorCmd cmd)
        {
            string key = "noerrorfolder";
            // The option works by presence alone and any value it carries is ignored. Error-folder
            // creation stays on unless it is given.
            cmd.IsMakeErrorFolder = true;
            if (Cmd.HasParam(key) == true)
            {
                cmd.IsMakeErrorFolder = false;
            }
        }

        /// <summary>
        /// ④--PostResoucePath指定されていたら存在チェックと格納
        /// </summary>
        /// <param name="cmd"></param>
        private void GetPostResoucePath(BomSelectorCmd cmd)
        {
            var key = "postresoucepath";

            // パラメータに指定がない場合は、設定ファイルのデフォルトを指定
            cmd.PostResoucePath = Settings.Default.PostResoucePath;

            if (Cmd.HasParam(key) == true)
            {
                cmd.PostResoucePath = Cmd.GetValue(key);
            }
        }

        private void InitializeVariables()
        {
            // A missing key leaves Variables empty, so every $(name) reference stays as written.
            // Values that read back as null are skipped, and the rest are stored as strings.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(VariablesPath);
            if ( key == null ) { return; }

            var names = key.GetValueNames();
            foreach(var name in names)
            {
                object val = key.GetValue(name);
                if (val != null)
                {
                    Variables.Add(name, val.ToString());
                }
            }
        }

        /// <summary>
        /// The numeric values are the codes accepted by the deltype option.
        /// </summary>
        private enum DelType
        {
            Success = 0,
            Always = 1,
            None = 2
        }

        /// <summary>
        /// Rewrites option keys and values into the target mail module's conventions. It returns
        /// false when a consistency check fails, but it still finishes the whole rewrite.
        /// </summary>
        private class IMailToMxMail : ArgumentConverter
        {
            /// <summary> 添付ファイルパラメータ </summary>
            public const string ParamKeyAttachFile = "a";
            /// <summary> インラインファイル（画像）パラメータ </summary>
            public const string ParamKeyIncludeFile = "i";
            /// <summary> titleパラメータキー </summary>
            public const string ParamKeyMailSubject = "s";

            /// <summary> 設定ファイルパラメータKey </summary>
            public const string ParamKeyMailSetting = "-paramfile:";

            /// <summary> iMail converter to MxMail converter map </summary>
            private readonly Dictionary<string, string> convMxMailKeyMap = new Dictionary<string, string>() 
            {
                {"h", "h"},
                {"f", "f"},
                {"a", "a"},
                {"u", "a"},
                {"t", "t"},
                {"s", "s"},
                {"c", "c"},
                {"c1", "cpw"},
                {"i", "i"},
                {"g", "auth"},
                {"v", "u"},
                {"q0", "pw"},
                {"q1", "pwplain"},
                {"p", "pop"},
                {"w", "pbsw"},
                {"retry", "retry"},
                {"o", "codepage"},
                {"k", "encode"},
                {"cc", "cc"},
                {"bcc", "bcc"},
                {"log", "log"},
            };

            /// <summary>
            /// The values are powers of two, but the g option is parsed as a single code. A
            /// combined value such as 3 hits the default case and fails.
            /// </summary>
            private enum SmtpAuth
            {
                PBS = 0x01, // 1
                PLAIN = 0x02, // 2
                MD5 = 0x04, // 4
                SOST = 0x08, // 8
                STARTTLS = 0x10, // 16

                LOGIN = 0
            }

            public IMailToMxMail( string binPath ) : base( binPath ) { }

            /// <summary>
            /// Throws KeyNotFoundException for unmapped keys. It is only called with keys taken
            /// from the map itself.
            /// </summary>
            private string GetConvKey(string key)
            {
                return this.convMxMailKeyMap[key];
            }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ロジックに絡む修正になるので対応しない")]
            public override bool Convert(ref BomSelectorCmd cmd)
            {
                bool ret = true;

                // MxMail用の添付ファイル、インラインファイルパラメータ
                cmd.ApplicationPath = Path.Combine(BinPath, ModuleMxMail);
                // InlineFileParams must be set before NormalizeFilesParameter runs, because that
                // method writes inline files under this key.
                cmd.AttachFileParams = ParamKeyAttachFile;
                cmd.InlineFileParams = ParamKeyIncludeFile;
                cmd.MailSettingParamKey = ParamKeyMailSetting;
                cmd.SubjectParamKey = ParamKeyMailSubject;

                // ログ出力パラメータ
                if (Settings.Default.SmtpModuleLog && (cmd.HasParam("log") == false))
                {
                    cmd.SetParam("log");
                }

                // クライアント証明書パスワード（c1）があるのにクライアント証明書(c)が無い
                if (cmd.HasParam("c1") && !cmd.HasParam("c"))
                {
                    ret = false;
                }

                // ホスト（h1）
                if (cmd.HasParam("h1"))
                {
                    if (!cmd.HasParam("h"))
                    {
                        ret = false;
                    }
                    else
                    {
                        cmd.SetParam("h", new List<string> { cmd.GetValue("h") + ":" + cmd.GetValue("h1") });
                    }
                    cmd.DeleteParam("h1");
                }

                // Popサーバー認証（p1：ポート番号）
                if (cmd.HasParam("p1"))
                {
                    if (!cmd.HasParam("p"))
                    {
                        ret = false;
                    }
                    else
                    {
                        cmd.SetParam("p", new List<string> { cmd.GetValue("p") + ":" + cmd.GetValue("p1") });
                    }
                    cmd.DeleteParam("p1");
                }

                // SMTP再接続回数と待機間隔、MxMail.exeのretryパラメータは 回数:間隔time表記なので合わせる
                if (cmd.HasParam("interval"))
                {
                    if (!cmd.HasParam("retry"))
                    {
                        ret = false;
                    }
                    else
                    {
                        cmd.SetParam("retry", new List<string> { cmd.GetValue("retry") + ":" + cmd.GetValue("interval") });
                    }
                }

                // to,cc,bcc アドレス、upto:宛先、cc:CCアドレス、bc:BCCアドレス
                if (cmd.HasParam("t"))
                {
                    var to_cc_bcc = cmd.GetValueList("t").ToArray();
                    if (to_cc_bcc.Length >= 1 && string.IsNullOrEmpty(to_cc_bcc[0]))
                    {
                        ret = false;
                    }
                    if (to_cc_bcc.Length >= 1)
                    {
                        cmd.SetParam("t", new List<string> { to_cc_bcc[0] });
                    }
                    if (to_cc_bcc.Length >= 2 && !string.IsNullOrEmpty(to_cc_bcc[1]))
                    {
                        cmd.SetParam("cc", new List<string> { to_cc_bcc[1] });
                    }
                    if (to_cc_bcc.Length >= 3 && !string.IsNullOrEmpty(to_cc_bcc[2]))
                    {
                        cmd.SetParam("bcc", new List<string> { to_cc_bcc[2] });
                    }
                }

                // SMTP認証方式
                if (cmd.HasParam("g"))
                {
                    var smtpAuth = cmd.GetValue("g");
                    int code = 0;
                    if (!int.TryParse(smtpAuth, out code))
                    {
                        ret = false;
                    }
                    else
                    {
                        smtpAuth = SmtpAuth.PLAIN.ToString();
                        switch ((SmtpAuth)code)
                        {
                            case SmtpAuth.PLAIN:
                                smtpAuth = SmtpAuth.PLAIN.ToString();
                                break;
                            case SmtpAuth.LOGIN:
                                smtpAuth = SmtpAuth.LOGIN.ToString();
                                break;
                            case SmtpAuth.MD5:
                                smtpAuth = SmtpAuth.MD5.ToString();
                                break;
                            case SmtpAuth.PBS:
                                smtpAuth = SmtpAuth.PBS.ToString();
                                break;
                            case SmtpAuth.SOST:
                                smtpAuth = SmtpAuth.SOST.ToString();
                                break;
                            case SmtpAuth.STARTTLS:
                                smtpAuth = SmtpAuth.STARTTLS.ToString();
                                break;
                            default:
                                ret = false;
                                break;
                        }
                        cmd.SetParam("g", new List<string> { smtpAuth });
                    }
                }

                // 添付ファイル、インラインファイル
                foreach (var key in new string[]{"u", "a"})
                {
                    if (cmd.HasParam(key))
                    {
                        NormalizeFilesParameter(ref cmd, key, cmd.GetValueList(key));
                    }
                }

                // 変換に基づいてパラメータを書き換える（パラメータ変換）
                foreach(var key in convMxMailKeyMap.Keys)
                {
                    if (cmd.HasParam(key))
                    {
                        var list = cmd.GetValueList(key);
                        cmd.DeleteParam(key);
                        string convKey = GetConvKey(key);
                        if ( cmd.HasParam(convKey) )
                        {
                            cmd.SetValue(convKey, list, true);
                        }
                        else
                        {
                            cmd.SetParam(convKey, list);
                        }
                    }
                }

                // MxMailパラメータ取りまとめ
                foreach(var key in new string[] { ParamKeyAttachFile, ParamKeyIncludeFile })
                {
                    if ( cmd.HasParam(key))
                    {
                        cmd.SetParam(key, new List<string>() { cmd.GetValue(key, ",") });
                    }
                }
                

                return ret;
            }

            /// <summary>
            /// Values wrapped in &lt;&lt;...&gt;&gt; are dropped. Values wrapped in &lt;...&gt;
            /// lose the brackets and are appended to any existing "i" values. All other values stay
            /// under the key. For example, ["a.txt", "&lt;logo.png&gt;", "&lt;&lt;run&gt;&gt;"]
            /// leaves ["a.txt"] and adds "logo.png" to the inline files. The key is always reset,
            /// so it can end up with an empty list.
            /// </summary>
            private static void NormalizeFilesParameter(ref BomSelectorCmd cmd, string key, IEnumerable<string> values)
            {
                // <<...>> 指定は除外し、<filename> 指定はインラインファイルに移す
                var reExe = new Regex(@"^<<.+>>$");
                var reInline = new Regex(@"^<(.+)>$");
                var files = new List<string>();
                var inlineFiles = cmd.HasParam("i") ? new List<string>(cmd.GetValueList("i")) : new List<string>();
                foreach (var v in values)
                {
                    var matchExe = reExe.Match(v);
                    var match = reInline.Match(v);
                    if (!matchExe.Success)
                    {
                        if (match.Success)
                        {
                            inlineFiles.Add(match.Groups[1].Value);
                        }
                        else
                        {
                            files.Add(v);
                        }
                    }
                }
                if (inlineFiles.Count > 0)
                {
                    cmd.SetParam(cmd.InlineFileParams, inlineFiles);
                    cmd.SetParam(cmd.InlineFileParams, new List<string>() { cmd.GetValue(cmd.InlineFileParams, ",") });
                }

                cmd.SetParam(key, files);
                if (files.Count > 0)
                {
                    cmd.SetParam(key, new List<string>() { cmd.GetValue(key, ",") });
                }
            }
        }

        /// <summary>
        /// Shared base for argument converters. It carries the install bin folder used to locate
        /// the mail module executable.
        /// </summary>
        private abstract class ArgumentConverter
        {
            public const string ModuleMxMail = "MxMail.exe";

            protected string BinPath { get; set; }

            public ArgumentConverter( string binPath )
            {
                BinPath = binPath;
            }

            /// <summary> MxMail.exeに渡すパラメータ変換 </summary>
            /// <param name="cmd">[in/out]変換するパラメータ</param>
            /// <returns></returns>
            public abstract bool Convert(ref BomSelectorCmd cmd);
        }
    }
}
