/*
 * Base for the commands that run the external selector program. Create picks the concrete type
 * from the command name. Warm collects the selector's options as strings in SubmoduleParameters,
 * and the send-type setters and BuildCurlParameter then replace single options in that list. Check
 * confirms that the needed paths exist and normalizes them. Run starts the selector with whatever
 * the list holds, joined by spaces, maps its exit code, takes its output from the log file or the
 * captured streams, converts the code page, deletes the log file and prints the text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.IO;
using System.Text;
using BomRouteSelectorKicker.Arguments;
using BomRouteSelectorKicker.Properties;

namespace BomRouteSelectorKicker.Commands
{
    public abstract class Command : ICommand
    {
        /// <summary>
        /// These names double as option keys, looked up case-sensitively in the parameter map.
        /// </summary>
        public static readonly string CmdNotify = "Notification";

        public static readonly string CmdArchive = "Archive";

        public static readonly string CmdRetry = "Retry";

        public static readonly string CmdConv = "Convert";

        public abstract string CommandName { get; }

        /// <summary>
        /// Each list entry is a whole option with its value, e.g. "--loglevel info", so joining
        /// with spaces yields the argument string.
        /// </summary>
        public string SubmoduleArguments
        {
            get
            {
                return string.Join(" ", this.SubmoduleParameters.ToArray());
            }
        }

        /// <summary>
        /// After Run this holds the selector's output even on success; otherwise it holds the text
        /// of the last failure.
        /// </summary>
        public string LastErrorMessage { get; protected set; }

        public BomSelectorCmd Cmd { get; protected set; }

        public List<string> SubmoduleParameters { get; }

        /// <summary>
        /// Only the spellings HTTPS and https are recognized, because keys are case-sensitive.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HTTPS", Justification = "単語なので大文字")]
        public bool HasForceHTTPS
        {
            get
            {
                if (this.Cmd.HasParam("HTTPS") || this.Cmd.HasParam("https"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same rule for SMTP and smtp.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "SMTP", Justification = "単語なので大文字")]
        public bool HasForceSMTP
        {
            get
            {
                if (this.Cmd.HasParam("SMTP") || this.Cmd.HasParam("smtp"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Archive, Retry and Convert get their own types; any other name, including Notification,
        /// yields a Notification.
        /// </summary>
        public static Command Create(BomSelectorCmd cmd)
        {
            if (cmd == null)
            {
                throw new System.NotImplementedException("Create program bug");
            }

            if (cmd.CommandName.Equals(Command.CmdArchive))
            {
                return new Archive(cmd);
            }
            else if (cmd.CommandName.Equals(Command.CmdRetry))
            {
                return new Retry(cmd);
            }
            else if (cmd.CommandName.Equals(Command.CmdConv))
            {
                return CreateConverter(cmd);
            }

            return new Notification(cmd);
        }

        /// <summary>
        /// The type key found by GetCommandType is deleted from the first converter's Cmd, and a
        /// second Convert built from cmd is returned.
        /// </summary>
        public static Command CreateConverter(BomSelectorCmd cmd)
        {
            Convert cvt = new Convert(cmd);
            string typeKey = Command.GetCommandType(cmd);
            cvt.Cmd.DeleteParam(typeKey);
            return new Convert(cmd);
        }

        /// <summary>
        /// When several keys are present the priority is Archive, then Retry, then Convert; if none
        /// is present the result is Notification.
        /// </summary>
        public static string GetCommandType(CommandLine cmd)
        {
            string cmdType = string.Empty;

            if (cmd == null)
            {
                throw new NotImplementedException("GetCommandType program bug");
            }

            if (cmd.HasParam(Command.CmdArchive))
            {
                cmdType = Command.CmdArchive;
            }
            else if (cmd.HasParam(Command.CmdRetry))
            {
                cmdType = Command.CmdRetry;
            }
            else if (cmd.HasParam(Command.CmdConv))
            {
                cmdType = Command.CmdConv;
            }
            else
            {
                cmdType = Command.CmdNotify;
            }

            return cmdType;
        }

        /// <summary>
        /// Any earlier --sendtype entry is removed first, so the last call decides; passing false
        /// only removes it.
        /// </summary>
        public void SetSubmoduleForceHTTPS(bool forceHTTPS)
        {
            this.RemoveSubmoduleParameters("--sendtype ");

            if (forceHTTPS)
            {
                this.SubmoduleParameters.Add("--sendtype HTTPS");
            }
        }

        /// <summary>
        /// Same replacement rule as the HTTPS setter.
        /// </summary>
        public void SetSubmoduleForceSMTP(bool forceSMTP)
        {
            this.RemoveSubmoduleParameters("--sendtype ");

            if (forceSMTP)
            {
                this.SubmoduleParameters.Add("--sendtype SMTP");
            }
        }

        /// <summary>
        /// Set by GenerateHttpsParameter during Warm and extended by BuildCurlParameter; it is null
        /// before Warm runs.
        /// </summary>
        public string Httpsparameter { get; private set; }

        /// <summary>
        /// Stores the settings object itself, so path changes made by Check are seen by every
        /// holder of it.
        /// </summary>
        protected Command(BomSelectorCmd cmd)
        {
            this.Cmd = cmd;

            this.SubmoduleParameters = new List<string>();
        }

        /// <summary>
        /// Appends in a fixed order: log level; quoted log file and temp folder; excluded exit
        /// codes, only when nowarn is set and ErrorIgnores is non-empty; the forced send type; and
        /// the HTTPS options unless SMTP is forced. Calling it twice appends everything again.
        /// </summary>
        public virtual void Warm()
        {
            this.SubmoduleParameters.Add("--loglevel " + this.Cmd.LogLevel);

            this.SubmoduleParameters.Add("--logfile \"" + this.Cmd.LogFilePath + "\"");

            this.SubmoduleParameters.Add("--tempfolder \"" + this.Cmd.TempWorkDir + "\"");

            if (this.Cmd.HasParam("nowarn") && !string.IsNullOrEmpty(this.Cmd.ErrorIgnores))
            {
                this.SubmoduleParameters.Add("--excludeexitcode " + this.Cmd.ErrorIgnores);
            }

            this.ForceSendTypeParameter();

            if (!this.HasForceSMTP)
            {
                this.GenerateHttpsParameter();
            }
        }

        /// <summary>
        /// Returns false when neither an existing HTTPS ini file nor the application file is found,
        /// or when the temp directory does not exist; the temp directory is never created. A
        /// nonexistent ini path is cleared, so later code sees it as unset.
        /// </summary>
        public virtual bool Check()
        {
            if (!string.IsNullOrEmpty(this.Cmd.HttpsIniPath) && !File.Exists(this.Cmd.HttpsIniPath))
            {
                this.Cmd.HttpsIniPath = string.Empty;
            }

            if (string.IsNullOrEmpty(this.Cmd.HttpsIniPath) && !File.Exists(this.Cmd.ApplicationPath))
            {
                return false;
            }

            // Quotes are trimmed from both ends and backslashes from the end. For example
            // "\"C:\\tmp\\\"" becomes "C:\\tmp"; the leading "\\" of a UNC path stays.
            this.Cmd.TempWorkDir = this.Cmd.TempWorkDir.TrimStart(new char[] { '"' }).TrimEnd(new char[] { '"' }).TrimEnd(new char[] { '\\' });

            if (!Directory.Exists(this.Cmd.TempWorkDir))
            {
                return false;
            }

            // FolderPath gets the same trimming. Unlike the temp directory it is created when
            // missing, and an empty value skips the check.
            this.Cmd.FolderPath = this.Cmd.FolderPath.TrimStart(new char[] { '"' }).TrimEnd(new char[] { '"' }).TrimEnd(new char[] { '\\' });

            if (!string.IsNullOrEmpty(this.Cmd.FolderPath) && !Directory.Exists(this.Cmd.FolderPath))
            {
                try
                {
                    Directory.CreateDirectory(this.Cmd.FolderPath);
                }
                catch (Exception ex)
                {
                    // The message is recorded and the exception rethrown, so callers get both.
                    this.LastErrorMessage = "CreateDirectory:" + this.Cmd.FolderPath + ":" + ex.Message;
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 3 when the selector file is missing or cannot be started. Otherwise it returns
        /// the child's non-zero exit code unless that code is ignored, and 0 in every other case.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "ロジックに絡む修正になるので対応しない")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ロジックに絡む修正になるので対応しない")]
        [SuppressMessage("Microsoft.Usage", "CA2202:オブジェクトを複数回破棄しない", Justification = "var ps = Process.Start(psInfo)はMSロジックなので該当しない")]
        public virtual int Run()
        {
            int returnCode = (int)ResultCode.Success;

            var exe = this.Cmd.SelectorPath;

            if (!File.Exists(exe))
            {
                string msg = string.Format(Resources.MsgErr_FILE_NOTFOUND, exe);
                this.LastErrorMessage = msg;
                Console.WriteLine(this.LastErrorMessage);
                return (int)ResultCode.ErrorPathNotFound;
            }

            string standardOut = string.Empty;

            System.Diagnostics.ProcessStartInfo psInfo;
            psInfo = new System.Diagnostics.ProcessStartInfo(exe);
            // The selector's output is decoded with SelectorLogCodepage; the same encoding reads
            // the log file below.
            int selectorCodePage = Settings.Default.SelectorLogCodepage;
            Encoding selectorEnc = Encoding.GetEncoding(selectorCodePage);
            psInfo.Arguments = this.SubmoduleArguments;
            psInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            psInfo.CreateNoWindow = true;
            psInfo.RedirectStandardOutput = true;
            psInfo.StandardOutputEncoding = Encoding.GetEncoding(selectorCodePage);
            psInfo.RedirectStandardError = true;

            // シェル機能を使わないと指定します
            psInfo.UseShellExecute = false;

            try
            {
                using (Process p = Process.Start(psInfo))
                {
                    // Both pipes are drained before waiting, so a child with much output cannot
                    // block on a full pipe buffer.
                    var standardError = p.StandardError.ReadToEndAsync();
                    standardOut = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    standardOut += standardError.Result;
                    if (!p.ExitCode.Equals(0))
                    {
                        returnCode = p.ExitCode;
                    }
                }

                // With nowarn, an exit code listed in SelectorErrorIgnores counts as success, and
                // entries that are not integers are skipped. For example, entries "1" and "x" with
                // exit code 1 give 0.
                if (this.Cmd.HasParam("nowarn") && (Settings.Default.SelectorErrorIgnores.Count > 0))
                {
                    foreach (var item in Settings.Default.SelectorErrorIgnores)
                    {
                        int iItem = 0;
                        if (int.TryParse(item, out iItem))
                        {
                            if (returnCode.Equals(iItem))
                            {
                                returnCode = (int)ResultCode.Success;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when
                (ex is InvalidOperationException ||
                ex is ArgumentNullException ||
                ex is ObjectDisposedException ||
                ex is System.IO.FileNotFoundException ||
                ex is System.ComponentModel.Win32Exception)
            {
                // A child that could not be started is reported like a missing one.
                this.LastErrorMessage = ex.Message;
                Console.WriteLine(this.LastErrorMessage);
                return (int)ResultCode.ErrorPathNotFound;
            }

            // コンソールをいったんリダイレクトするとログファイルの実体が標準出力と同じ文字コードになっているので再度読み込む
            var logfile = this.Cmd.LogFilePath;
            int codepageDefault = Settings.Default.LogCodepage;
            Encoding defaultCodepage = Encoding.GetEncoding(codepageDefault);

            // An existing log file takes precedence over the captured output. If reading it fails,
            // the message becomes empty and the captured output is not used.
            if (!string.IsNullOrEmpty(logfile) && File.Exists(logfile))
            {
                var actualContents = string.Empty;

                FileStream fs = null;
                StreamReader sr = null;

                try
                {
                    fs = new FileStream(logfile, FileMode.Open, FileAccess.Read);
                    sr = new StreamReader(fs, selectorEnc);
                    actualContents = sr.ReadToEnd();
                }
                catch (Exception ex) when
                    (ex is ArgumentException ||
                    ex is System.Security.SecurityException ||
                    ex is IOException ||
                    ex is UnauthorizedAccessException ||
                    ex is ArgumentNullException ||
                    ex is OutOfMemoryException)
                {
                    actualContents = string.Empty;
                }
                finally
                {
                    // Closing the reader also closes the stream under it, so fs is cleared to
                    // avoid closing it a second time.
                    if (sr != null)
                    {
                        sr.Close();
                        sr = null;
                        fs = null;
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }

                    fs = null;
                }

                // The text is encoded back with the selector code page, converted to LogCodepage
                // and decoded again. When both settings name the same code page, no conversion
                // happens.
                if (!string.IsNullOrEmpty(actualContents) && (selectorCodePage != codepageDefault))
                {
                    // カレントのコンソールとログファイルの文字コードが異なれば文字コードを変換する
                    byte[] srcBytes = selectorEnc.GetBytes(actualContents);

                    // ログの本体読み込みは常にカレントのコンソールを使用する
                    byte[] destBytes = Encoding.Convert(selectorEnc, defaultCodepage, srcBytes);

                    actualContents = defaultCodepage.GetString(destBytes);
                }

                this.LastErrorMessage = actualContents;
            }
            else
            {
                // カレントのコンソールとログファイルの文字コードが異なれば文字コードを変換する
                if (selectorCodePage != codepageDefault)
                {
                    byte[] srcBytes = selectorEnc.GetBytes(standardOut);

                    // ログの本体読み込みは常にカレントのコンソールを使用する
                    byte[] destBytes = Encoding.Convert(selectorEnc, defaultCodepage, srcBytes);

                    this.LastErrorMessage = defaultCodepage.GetString(destBytes);
                }
                else
                {
                    this.LastErrorMessage = standardOut;
                }
            }

            // The log file is deleted only after it has been read; a deletion error is rethrown
            // unchanged.
            try
            {
                if (File.Exists(logfile))
                {
                    File.Delete(logfile);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // The output is printed whatever the exit code.
            Console.WriteLine(this.LastErrorMessage);

            return returnCode;
        }

        /// <summary>
        /// Writes a curl config file and points the selector at it with curl's -K option. The text
        /// is the proxy and CurlHttpsParameter joined without a separator, then a newline if either
        /// was non-empty, then the authorization setting. For example, proxy "" and parameter "-s"
        /// with empty authorization write "-s" and a newline. When the whole text is empty, nothing
        /// is written and no -K is added.
        /// </summary>
        public void BuildCurlParameter(string proxy)
        {
            string httpsParameters = string.IsNullOrEmpty(proxy) ? string.Empty : proxy;

            httpsParameters += Settings.Default.CurlHttpsParameter;
            httpsParameters += string.IsNullOrEmpty(httpsParameters) ? string.Empty : Environment.NewLine;
            httpsParameters += Settings.Default.CurlHttpsAuthorizationParameter;

            if (!string.IsNullOrEmpty(httpsParameters))
            {
                var enc = new System.Text.UTF8Encoding(false);
                File.WriteAllText(this.Cmd.CurlParameterFile, httpsParameters, enc);
            }

            string httpsResult = this.Httpsparameter;

            if (!string.IsNullOrEmpty(httpsParameters))
            {
                // The quotes are escaped because AddHttpsCommandLine wraps the whole value in
                // quotes. With an empty Httpsparameter and file C:\w\c.txt, the entry becomes
                // --httpsparameter " -K \"C:\w\c.txt\"".
                httpsResult += " -K \\\"" + this.Cmd.CurlParameterFile + "\\\"";
            }

            this.AddHttpsCommandLine(httpsResult);
        }

        /// <summary>
        /// Replaces any existing --httpsparameter entry; an empty value leaves none.
        /// </summary>
        public void AddHttpsCommandLine(string parameter)
        {
            string httpsparameterName = "--httpsparameter ";
            this.RemoveSubmoduleParameters(httpsparameterName);

            if (!string.IsNullOrEmpty(parameter))
            {
                this.SubmoduleParameters.Add(httpsparameterName + "\"" + parameter + "\"");
            }
        }

        /// <summary>
        /// A prefix match: callers pass the option name with its trailing space, so only entries
        /// for that exact option are removed.
        /// </summary>
        protected void RemoveSubmoduleParameters(string parameterName)
        {
            this.SubmoduleParameters.RemoveAll(x => x.StartsWith(parameterName));
        }

        /// <summary>
        /// HTTPS wins when both keys are present.
        /// </summary>
        private void ForceSendTypeParameter()
        {
            if (this.HasForceHTTPS)
            {
                this.SubmoduleParameters.Add("--sendtype HTTPS");
            }
            else if (this.HasForceSMTP)
            {
                this.SubmoduleParameters.Add("--sendtype SMTP");
            }
        }

        /// <summary>
        /// The four options come from Cmd and the application settings. Httpsparameter is reset and
        /// then set to the httpsparameter values joined by spaces; BuildCurlParameter later adds it
        /// to the list.
        /// </summary>
        private void GenerateHttpsParameter()
        {
            this.SubmoduleParameters.Add("--postresoucepath \"" + this.Cmd.PostResoucePath + "\"");
            this.SubmoduleParameters.Add("--httpsattachparam \"" + Settings.Default.CurlHttpsAttachParam + "\"");
            this.SubmoduleParameters.Add("--httpsattachfileformat \"" + Settings.Default.CurlHttpsAttachFileFormat + "\"");
            this.SubmoduleParameters.Add("--httpsexcludeexitcode \"" + Settings.Default.HttpsErrorIgnores + "\"");

            this.Httpsparameter = string.Empty;

            if (this.Cmd.HasParam("httpsparameter"))
            {
                this.Httpsparameter += this.Cmd.GetValue("httpsparameter");
            }
        }
    }
}
