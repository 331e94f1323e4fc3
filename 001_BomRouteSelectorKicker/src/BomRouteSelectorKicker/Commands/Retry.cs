/*
 * Resends stored notifications through a submodule. Its arguments start with Cmd's own command
 * line, and Warm appends ini or application, folder and retry timing options taken from Cmd and
 * settings before calling the base.
 */
using BomRouteSelectorKicker.Arguments;
using BomRouteSelectorKicker.Properties;
using System;
using System.IO;

namespace BomRouteSelectorKicker.Commands
{
    public class Retry : Command
    {
        public Retry(BomSelectorCmd cmd) : base( cmd )
        {
            // The serialized Cmd is placed first, before anything Warm adds.
            SubmoduleParameters.Add(Cmd.ToCommandline());
        }

        public override string CommandName => CmdRetry;

        public override bool Check()
        {
            return base.Check();
        }

        public override void Warm()
        {
            // As in Notification, an existing HTTPS ini is preferred over the application path.
            if (File.Exists(Cmd.HttpsIniPath))
            {
                SubmoduleParameters.Add("--httpsini \"" + Cmd.HttpsIniPath + "\"");
            }
            else
            {
                SubmoduleParameters.Add("--application \"" + Cmd.ApplicationPath + "\"");
            }
            SubmoduleParameters.Add("--parameterfileparam " + Cmd.MailSettingParamKey);
            
            // Strips quotes and trailing backslashes the same way as the error folder in Convert; an
            // empty folder means --folder is not passed at all.
            Cmd.FolderPath = Cmd.FolderPath.TrimStart('"').TrimEnd('"').TrimEnd('\\');
            if ( !String.IsNullOrEmpty(Cmd.FolderPath) && !Directory.Exists(Cmd.FolderPath))
            {
                try { Directory.CreateDirectory(Cmd.FolderPath); }
                catch (Exception e) { LastErrorMessage = "CreateDirectory:" + Cmd.FolderPath + ":" + e.Message; throw; }
            }
            if (!String.IsNullOrEmpty(Cmd.FolderPath))
            {
                SubmoduleParameters.Add("--folder \"" + Cmd.FolderPath + "\"");
            }
            SubmoduleParameters.Add("--appendsubject \"" + Cmd.RetryAppendSubject + "\"");
            // Retry timing values come from the retry ini, copied onto Cmd in Convert.Run.
            SubmoduleParameters.Add("--deleteinterval " + Cmd.ForceDeleteTimeSpan);
            SubmoduleParameters.Add("--retrytimeout " + Cmd.RetryTimeOut);
            // A merge settings file is passed only when the RetryMergeCommandlineFilePath setting
            // is non-empty.
            if (!String.IsNullOrEmpty(Settings.Default.RetryMergeCommandlineFilePath))
            {
                SubmoduleParameters.Add("--mergemailsetting \"" + Settings.Default.RetryMergeCommandlineFilePath + "\"");
            }
            base.Warm();
        }
    }
}
