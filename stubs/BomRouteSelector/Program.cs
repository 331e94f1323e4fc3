// Stand-in for the product's alert router BomRouteSelector.exe, which BomRouteSelectorKicker starts
// and which can't be had here. It takes the kicker's command line (verb notification, archive or
// retry, then "--option value" pairs) and does the sending: by HTTPS it posts the mail setting file
// with curl to https://<SendTo of the HTTPS ini><--postresoucepath>, using the kicker's curl
// options (--httpsparameter, -K file) and attach format; by SMTP it runs MxMail with the mail
// setting. A failed notification leaves its mail setting in --errorfolder as a retry file unless
// --noerrorfolder; retry sends those files again. What it does goes to --logfile.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace BomRouteSelector
{
    public static class Program
    {
        private static readonly Dictionary<string, string> Options = new Dictionary<string, string>();
        private static readonly StringBuilder Log = new StringBuilder();

        public static int Main(string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                string name = args[i].TrimStart('-');
                bool flag = name == "noerrorfolder" || i + 1 >= args.Length;
                Options[name] = flag ? string.Empty : args[++i];
            }

            int result;
            try
            {
                switch (args.Length > 0 ? args[0] : string.Empty)
                {
                    case "notification":
                        result = Send(Option("mailsetting"));
                        if (result != 0 && !Options.ContainsKey("noerrorfolder") && Options.ContainsKey("errorfolder"))
                        {
                            string retry = Path.Combine(Option("errorfolder"), Option("filetitle") + Option("appendretryfiletitle") + ".yml");
                            File.Copy(Option("mailsetting"), retry, true);
                            Write("retry file: " + retry);
                        }

                        break;
                    case "archive":
                        result = Archive();
                        break;
                    case "retry":
                        result = Retry();
                        break;
                    default:
                        Write("unknown command: " + string.Join(" ", args));
                        result = 1;
                        break;
                }
            }
            catch (ArgumentException e)
            {
                // No --folder (a retry the kicker started without -folder) or an invalid --filesearchregex.
                Write(args[0] + ": " + e.Message);
                result = 1;
            }

            if (Options.ContainsKey("logfile"))
            {
                File.WriteAllText(Option("logfile"), Log.ToString(), new UTF8Encoding(false));
            }

            return result;
        }

        private static string Option(string name)
        {
            return Options.TryGetValue(name, out var value) ? value : string.Empty;
        }

        private static void Write(string line)
        {
            Log.AppendLine(line);
        }

        /// <summary>Sends the mail setting file (with extra MxMail options) by the send type.</summary>
        private static int Send(string mailSetting, params string[] mailOptions)
        {
            int result = Option("sendtype") == "HTTPS" ? SendHttps(mailSetting, mailOptions) : SendSmtp(mailSetting, mailOptions);
            Write((result == 0 ? "sent: " : "failed (" + result + "): ") + Path.GetFileName(mailSetting));
            return result;
        }

        private static int SendSmtp(string mailSetting, string[] mailOptions)
        {
            string application = Option("application");
            if (application.Length == 0)
            {
                // With an HTTPS ini the kicker names no mail program: MxMail of the installed agent.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{56234408-C2AB-4319-8905-21991518C8FF}"))
                {
                    application = Path.Combine(key?.GetValue("InstallLocation")?.ToString() ?? string.Empty, "BOMW8", "bin", "MxMail.exe");
                }
            }

            var arguments = new List<string> { Option("parameterfileparam") + mailSetting };
            arguments.AddRange(mailOptions);
            int code = Run(application, arguments, out _);
            var ignored = Option("excludeexitcode").Split(',');
            return ignored.Contains(code.ToString()) ? 0 : code;
        }

        private static int SendHttps(string file, string[] mailOptions)
        {
            string host = ReadIni(Option("httpsini"), "SendTo").Split(',').FirstOrDefault(h => h.Length > 0);
            if (host == null)
            {
                Write("no HTTPS destination: " + Option("httpsini"));
                return 1;
            }

            // Archive sends the attached file itself; notification sends the mail setting.
            string upload = mailOptions.Select(o => Regex.Match(o, "^" + Regex.Escape("-" + Option("attachfilesparam") + ":") + "(.+)$"))
                .Where(m => m.Success).Select(m => m.Groups[1].Value).DefaultIfEmpty(file).First();
            var arguments = Split(Option("httpsparameter"));
            string format = Option("httpsattachfileformat").Trim('"');
            int at = format.IndexOf("%s", StringComparison.Ordinal);
            format = format.Substring(0, at) + upload + format.Substring(at + 2);
            arguments.Add(Option("httpsattachparam"));
            arguments.Add(format.Replace("%s", Path.GetFileName(upload)));
            arguments.Add("https://" + host + Option("postresoucepath"));

            int code = Run("curl", arguments, out string output);
            string status = output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault()?.Trim() ?? string.Empty;
            Write("HTTP status " + status);
            return code == 0 && Option("httpsexcludeexitcode").Split(',').Contains(status) ? 0 : (code != 0 ? code : 1);
        }

        private static int Archive()
        {
            var search = new Regex(Option("filesearchregex").Length > 0 ? Option("filesearchregex") : ".*");
            string delete = Option("deletetype").ToLowerInvariant();
            int result = 0;
            foreach (string file in Directory.GetFiles(Option("folder")).Where(f => search.IsMatch(Path.GetFileName(f))).OrderBy(f => f))
            {
                var mailOptions = new List<string> { "-" + Option("attachfilesparam") + ":" + file };
                if (Option("subject").Length > 0)
                {
                    mailOptions.Add("-" + Option("subjectparam") + ":" + Option("subject"));
                }

                int sent = Send(Option("mailsetting"), mailOptions.ToArray());
                if (delete == "always" || (delete == "success" && sent == 0))
                {
                    File.Delete(file);
                }

                result = sent != 0 ? sent : result;
            }

            return result;
        }

        private static int Retry()
        {
            int result = 0;
            foreach (string file in Directory.GetFiles(Option("folder"), "*.yml").OrderBy(f => f))
            {
                string subject = ReadSubject(file);
                int sent = Send(file, "-s:" + Option("appendsubject") + subject);
                if (sent == 0)
                {
                    File.Delete(file);
                }

                result = sent != 0 ? sent : result;
            }

            return result;
        }

        private static string ReadSubject(string mailSetting)
        {
            Match m = Regex.Match(File.ReadAllText(mailSetting), @"- key: s\r?\n\s+value: (?:\|-?\r?\n\s+)?(.*)");
            return m.Success ? m.Groups[1].Value.Trim() : string.Empty;
        }

        private static string ReadIni(string path, string key)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            Match m = Regex.Match(File.ReadAllText(path, Encoding.GetEncoding("shift_jis")), @"^\s*" + key + @"\s*=(.*)$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value.Trim() : string.Empty;
        }

        /// <summary>Splits a command line, honouring double quotes.</summary>
        private static List<string> Split(string commandLine)
        {
            return Regex.Matches(commandLine, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        }

        private static int Run(string program, List<string> arguments, out string output)
        {
            var info = new ProcessStartInfo(program, string.Join(" ", arguments.Select(a => "\"" + a.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            try
            {
                using (Process p = Process.Start(info))
                {
                    var error = p.StandardError.ReadToEndAsync();
                    output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    Write(output.TrimEnd() + error.Result.TrimEnd());
                    return p.ExitCode;
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                output = string.Empty;
                Write(program + ": " + e.Message);
                return 1;
            }
        }
    }
}
