/*
 * Sends a prepared notification through a submodule command line. The constructor seeds the
 * arguments with Cmd's own command line, and Warm appends settings, HTTPS ini or application,
 * parameter keys, retry title and error-folder options before calling the base. Check refuses to
 * run unless the files and folder from Convert exist.
 */
using BomRouteSelectorKicker.Arguments;
using System;
using System.IO;

namespace BomRouteSelectorKicker.Commands
{
    public class Notification : Command
    {
        public Notification( BomSelectorCmd cmd) : base (cmd)
        {
            // The serialized Cmd comes first. Warm appends the rest after it.
            SubmoduleParameters.Add(Cmd.ToCommandline());
        }

        public override string CommandName => CmdNotify;

        /// <summary>
        /// The settings file, the HTTPS ini or else the mail module, and the error folder must all
        /// already exist, or sending is refused before it starts.
        /// </summary>
        public override bool Check()
        {
            if (!File.Exists(Cmd.MailSettingPath)) { return false; }
            if (!File.Exists(Cmd.HttpsIniPath) && !File.Exists(Cmd.ApplicationPath)) { return false; }
            if (!Directory.Exists(Cmd.ErrorOutDirectoryPath)) { return false; }

            return base.Check();
        }

        public override void Warm()
        {
            // An existing HTTPS ini takes precedence, and only otherwise is the mail application
            // path passed.
            if ( File.Exists(Cmd.HttpsIniPath) )
            {
                SubmoduleParameters.Add("--httpsini \"" + Cmd.HttpsIniPath + "\"");
            }
            else
            {
                SubmoduleParameters.Add("--application \"" + Cmd.ApplicationPath + "\"");
            }
            SubmoduleParameters.Add("--mailsetting \"" + Cmd.MailSettingPath + "\"");
            SubmoduleParameters.Add("--parameterfileparam " + Cmd.MailSettingParamKey);
            SubmoduleParameters.Add("--attachfilesparam " + Cmd.AttachFileParams);
            SubmoduleParameters.Add("--inlinefilesparam " + Cmd.InlineFileParams);
            // An empty retry subject is still passed explicitly as an empty quoted string.
            if ( String.IsNullOrEmpty(Cmd.RetrySubject) )
            {
                SubmoduleParameters.Add("--appendretryfiletitle \"\"");
            }
            else
            {
                SubmoduleParameters.Add("--appendretryfiletitle \"" + Cmd.RetrySubject + "\"");
            }
            SubmoduleParameters.Add("--filetitle " + Cmd.FilePrefix);
            if (!Cmd.IsMakeErrorFolder)
            {
                SubmoduleParameters.Add("--noerrorfolder");
            }
            else
            {
                SubmoduleParameters.Add("--errorfolder \"" + Cmd.ErrorOutDirectoryPath + "\"");
            }
            
            base.Warm();
        }

        /// <summary>
        /// Reports false once a --noerrorfolder argument is present. The setter removes that
        /// argument and adds it again only for false. Setting true does not add an --errorfolder
        /// argument.
        /// </summary>
        public bool MakeRetryFile
        {
            get
            {
                return !SubmoduleParameters.Exists(x => x.StartsWith("--noerrorfolder"));
            }
            set
            {
                RemoveSubmoduleParameters("--noerrorfolder");
                if ( !value ) { SubmoduleParameters.Add("--noerrorfolder"); }
            }
        }
    }
}
