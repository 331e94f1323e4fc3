/*
 * Assembles the command-line argument list for the archive submodule. The constructor seeds
 * SubmoduleParameters with the command's own command line. Check fails when the mail setting file
 * does not exist, and otherwise defers to the base checks. Warm appends the archive-specific
 * options and then hands over to the base Warm.
 */
using BomRouteSelectorKicker.Arguments;
using System.IO;

namespace BomRouteSelectorKicker.Commands
{
    /// <summary>
    /// アーカイブコマンド.
    /// </summary>
    public class Archive : Command
    {
        public Archive(BomSelectorCmd cmd) : base(cmd)
        {
            // The full command line comes first, so every option added later in Warm follows it.
            SubmoduleParameters.Add(Cmd.ToCommandline());
        }

        public override string CommandName => CmdArchive;

        public override bool Check()
        {
            // coextrator使用パラメータチェック
            // メールアーカイブ用の設定ファイルが指定されたかどうか
            if (!File.Exists(Cmd.MailSettingPath))
            {
                // A missing mail setting file fails the check without running the base checks.
                return false;
            }
            return base.Check();
        }

        public override void Warm()
        {
            // HTTPS用の設定ファイルが指定されたかどうか
            if (File.Exists(Cmd.HttpsIniPath))
            {
                // --httpsini and --application are exclusive; an existing HTTPS INI file wins.
                SubmoduleParameters.Add($"--httpsini \"{Cmd.HttpsIniPath}\"");
            }
            else
            {
                SubmoduleParameters.Add($"--application \"{Cmd.ApplicationPath}\"");
            }

            SubmoduleParameters.Add($"--mailsetting \"{Cmd.MailSettingPath}\"");
            // These three values are inserted without quotes, unlike the path options around them.
            SubmoduleParameters.Add($"--attachfilesparam {Cmd.AttachFileParams}");
            SubmoduleParameters.Add($"--parameterfileparam {Cmd.MailSettingParamKey}");
            // File, folder, search regex and subject are left out when null or empty. The other
            // options are always emitted, even when their values are empty.
            if (!string.IsNullOrEmpty(Cmd.FilePath))
            {
                SubmoduleParameters.Add($"--file \"{Cmd.FilePath}\"");
            }
            if (!string.IsNullOrEmpty(Cmd.FolderPath))
            {
                SubmoduleParameters.Add($"--folder \"{Cmd.FolderPath}\"");
            }
            SubmoduleParameters.Add($"--subjectparam {Cmd.SubjectParamKey}");
            SubmoduleParameters.Add($"--deletetype {Cmd.DelType}");
            if (!string.IsNullOrEmpty(Cmd.FileSearchRegex))
            {
                SubmoduleParameters.Add($"--filesearchregex \"{Cmd.FileSearchRegex}\"");
            }
            if (!string.IsNullOrEmpty(Cmd.Subject))
            {
                SubmoduleParameters.Add($"--subject \"{Cmd.Subject}\"");
            }
            // The base Warm runs only after every archive option has been added.
            base.Warm();
        }
    }
}
