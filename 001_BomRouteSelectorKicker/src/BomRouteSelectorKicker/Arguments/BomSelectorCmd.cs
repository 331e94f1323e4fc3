/*
 * Holds the settled settings for one run of the selector: command name, paths, log level and a
 * per-run file prefix. An instance is built from an already parsed BomCmd. The chained constructor
 * fixes timestamp, process id and log level, and then the source's parameters are copied in,
 * because this type's own Parse does nothing. The command name depends on which of the Archive or
 * Retry keys is present, defaulting to Notification, and ToCommandline maps it to the word handed
 * on to the submodule.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using BomRouteSelectorKicker.Commands;

namespace BomRouteSelectorKicker.Arguments
{
    public class BomSelectorCmd : BomCmd
    {
        /// <summary>
        /// Field initializers run before the base constructor, so ext is already set when the
        /// protected constructor builds the YAML name.
        /// </summary>
        private readonly string ext = BomRouteSelectorKicker.Config.MailSetting.ExtYaml;

        /// <summary>
        /// LogLevel goes through the validating setter, so an unrecognized configured level leaves
        /// it null. The YAML name follows the prefix: for process id 1234 it is the timestamp, then
        /// "_1234_MailSetting", then the YAML extension.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "ロジックに絡む修正になるので対応しない")]
        protected BomSelectorCmd(string[] args)
            : base(args)
        {
            this.LogLevel = Properties.Settings.Default.LogLevel.ToLower(CultureInfo.CurrentCulture);
            this.Timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            this.Pid = Process.GetCurrentProcess().Id.ToString();

            this.MailSettingYaml = string.Format("{0}_MailSetting{1}", this.FilePrefix, ext);

            // Calls the empty override below, so no parameters are read from args here.
            this.Parse(args);
        }

        /// <summary>
        /// Timestamp to the millisecond plus process id, so two runs started in the same
        /// millisecond still differ by pid.
        /// </summary>
        public string FilePrefix
        {
            get
            {
                return string.Format("{0}_{1}", this.Timestamp, this.Pid);
            }
        }

        public string LogLevel
        {
            get
            {
                return this.Loglevel;
            }

            // The value is lowercased and kept only if it is one of the seven listed names. null,
            // empty or unknown values leave the previous level in place.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var level = value.ToLower(CultureInfo.CurrentCulture);
                    if (level.Equals("panic") ||
                        level.Equals("fatal") ||
                        level.Equals("error") ||
                        level.Equals("warn") ||
                        level.Equals("info") ||
                        level.Equals("debug") ||
                        level.Equals("trace"))
                    {
                        this.Loglevel = level;
                    }
                }
            }
        }

        /// <summary>
        /// Set only by the public constructor.
        /// </summary>
        public string CommandName { get; private set; }

        public string SelectorPath { get; set; }

        public string LogFilePath { get; set; }

        public string MailSettingParamKey { get; set; }

        public string MailSettingPath { get; set; }

        public string MailSettingYaml { get; set; }

        public string HttpsIniPath { get; set; }

        public string ErrorOutDirectoryPath { get; set; }

        public string ApplicationPath { get; set; }

        public string AttachFileParams { get; set; }

        public string InlineFileParams { get; set; }

        public string FolderPath { get; set; }

        public string FilePath { get; set; }

        public string RetrySubject { get; set; }

        public string RetryAppendSubject { get; set; }

        public string RetryTimeOut { get; set; }

        public string ForceDeleteTimeSpan { get; set; }

        public string SubjectParamKey { get; set; }

        public string TempWorkDir { get; set; }

        public string DelType { get; set; }

        public string ErrorIgnores { get; set; }

        public string CurlParameterFile { get; set; }

        private string Loglevel { get; set; }
        private string Timestamp { get; set; }

        private string Pid { get; set; }

        public string FileSearchRegex { get; set; }

        public string Subject { get; set; }

        public bool IsMakeErrorFolder { get; set; }

        public string PostResoucePath { get; set; }

        /// <summary>
        /// The chained constructors run first, so a null cmd is rejected only after they have run
        /// with an empty argument array. The cloned arguments pass through the base encoding
        /// conversion again.
        /// </summary>
        public BomSelectorCmd(BomCmd cmd)
            : this(cmd != null ? cmd.Arguments() : new string[0])
        {
            if (cmd == null)
            {
                throw new NotImplementedException("BomSelectorCmd program bug");
            }

            // The map is still empty here because Parse is overridden to do nothing, so this copy
            // reproduces the source's keys and values one for one.
            foreach (var p in cmd.GetParameters)
            {
                this.SetValue(p.Key, p.Value);
            }

            // Keys are matched case-sensitively. Archive takes precedence over Retry, and anything
            // else becomes Notification.
            if (this.HasParam(Command.CmdArchive))
            {
                this.CommandName = Command.CmdArchive;
            }
            else if (this.HasParam(Command.CmdRetry))
            {
                this.CommandName = Command.CmdRetry;
            }
            else
            {
                this.CommandName = Command.CmdNotify;
            }
        }

        /// <summary>
        /// Throws NotSupportedException for any name other than the three listed.
        /// </summary>
        public string ToCommandline()
        {
            string ret;

            if (this.CommandName.Equals(Command.CmdNotify))
            {
                ret = "notification";
            }
            else if (this.CommandName.Equals(Command.CmdArchive))
            {
                ret = "archive";
            }
            else if (this.CommandName.Equals(Command.CmdRetry))
            {
                ret = "retry";
            }
            else
            {
                throw new NotSupportedException("command:" + this.CommandName);
            }

            return ret;
        }

        /// <summary>
        /// base.Update must run first, because it reads the &lt;&lt;path&gt;&gt; value that
        /// ModMailSettingPath then strips; conffile is removed only afterwards.
        /// </summary>
        public override void Update()
        {
            base.Update();
            this.ModMailSettingPath();
        }

        /// <summary>
        /// Left empty: parameters come from the copied BomCmd, and the virtual call in the base
        /// constructor lands here as well.
        /// </summary>
        protected override void Parse(string[] parseargs)
        {
        }
    }
}
