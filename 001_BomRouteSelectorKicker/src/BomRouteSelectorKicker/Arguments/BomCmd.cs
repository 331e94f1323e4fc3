/*
 * Turns raw command-line arguments into a map from option keys to value lists, and can merge extra
 * options from a mail-settings file. Parse splits each argument on CRLF. The first line of an
 * argument may start a new key in -key or -key:value form, and every other line is appended to the
 * most recent key; so is an argument without a leading dash. Update reads the first <<path>> value
 * found under u, a or conffile and merges that file's parameters. ModMailSettingPath then splits
 * u, a and i on commas and drops the <<...>> pieces, so only ordinary values remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using BomRouteSelectorKicker.Config;
using BomRouteSelectorKicker.Properties;

namespace BomRouteSelectorKicker.Arguments
{
    public class BomCmd : CommandLine
    {
        /// <summary>
        /// The base constructor has already re-encoded args in place and created the empty map.
        /// Parse is virtual, so for a BomSelectorCmd this call runs that type's empty override and
        /// fills nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "ロジックに絡む修正になるので対応しない")]
        public BomCmd(string[] args)
            : base(args)
        {
            this.Parse(args);
            string paramBodyKey = "t";

            // -t given with nothing after it yields a first value of "", because the regex leaves
            // an empty remainder. Such a key is reported and removed entirely, so later HasParam
            // checks treat it as absent.
            if (this.HasParam(paramBodyKey))
            {
                string[] bodyList = this.GetValueList(paramBodyKey).ToArray();
                if ((bodyList.Length > 0) && string.IsNullOrEmpty(bodyList[0]))
                {
                    Console.WriteLine(string.Format(Resources.MsgWarn_InvalidArguments, paramBodyKey));
                    this.DeleteParam(paramBodyKey);
                }
            }

            // Same rule for f; paramBodyKey only carries the key name being checked.
            paramBodyKey = "f";

            if (this.HasParam(paramBodyKey))
            {
                string[] bodyList = this.GetValueList(paramBodyKey).ToArray();
                if ((bodyList.Length > 0) && string.IsNullOrEmpty(bodyList[0]))
                {
                    Console.WriteLine(string.Format(Resources.MsgWarn_InvalidArguments, paramBodyKey));
                    this.DeleteParam(paramBodyKey);
                }
            }
        }

        /// <summary>
        /// Does nothing unless a &lt;&lt;path&gt;&gt; value names an existing file. The settings
        /// object is kept in Setting, and each of its parameters is appended after any values
        /// already stored under the same key rather than replacing them.
        /// </summary>
        public virtual void Update()
        {
            string paramPath = this.GetMailParameterFilePath;
            if (!string.IsNullOrEmpty(paramPath) && File.Exists(paramPath))
            {
                this.Setting = MailSetting.Create(paramPath);
                this.Setting.Initialize();
                foreach (var item in this.Setting.GetParameters)
                {
                    this.SetValue(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// True when any of u, a or conffile carries a &lt;&lt;...&gt;&gt; value; whether the file
        /// exists is not checked here.
        /// </summary>
        public bool HasMailSettingPath
        {
            get
            {
                return !string.IsNullOrEmpty(this.GetMailParameterFilePath);
            }
        }

        /// <summary>
        /// Keys are tried in the order u, a, conffile, and the first &lt;&lt;...&gt;&gt; value
        /// found wins. For example, u holding "x.txt" and a holding "&lt;&lt;m.yml&gt;&gt;" gives
        /// "m.yml". Returns an empty string when nothing matches.
        /// </summary>
        public string GetMailParameterFilePath
        {
            get
            {
                string mailSettingPath = string.Empty;
                List<string> attachmentKeys = new List<string> { "u", "a", "conffile" };

                foreach (var attachmentKey in attachmentKeys)
                {
                    mailSettingPath = this.GetParameterFilePath(attachmentKey);
                    if (!string.IsNullOrEmpty(mailSettingPath))
                    {
                        break;
                    }
                }

                return mailSettingPath;
            }
        }

        protected override void Parse(string[] parseargs)
        {
            // null is rejected with an exception rather than treated as an empty argument list.
            if (parseargs == null)
            {
                throw new NotImplementedException("parseCommandLine");
            }

            // Group 1 is the key up to the first space or colon, group 2 an optional colon, group
            // 3 the rest. "-u:<<m.yml>>" gives key "u" and value "<<m.yml>>". "-nowarn" gives key
            // "nowarn" and value "". "-s abc" gives key "s" and value " abc", keeping its leading
            // space.
            Regex exp = new Regex(@"^-([^ :]+)((?::)?)(.*)$");
            // currentKey is not reset between arguments, so an argument that does not start with
            // '-' is appended to the key of the previous argument.
            string currentKey = "";

            foreach (var wholeCmd in parseargs)
            {
                const string CrLf = "\r\n";
                // Each CRLF-separated line becomes its own value; a lone LF does not split.
                string[] splitOnNewline = wholeCmd.Split(new string[] { CrLf }, StringSplitOptions.None);
                for (int newlinenum = 0; newlinenum != splitOnNewline.Length; newlinenum++)
                {
                    string arg = splitOnNewline[newlinenum]; // cmd or stdin

                    // [-Key:Value -Key:Value] in console.
                    // [-Key ""Value"" [""RawLineOnStdin\r\n""]] in stdin.
                    string val = arg; // [debug]-Key:Value -Key:Value, [rel]Value ["RawLineOnStdin\r\n"]
                    // Only the first line of an argument can start a new key; later lines are
                    // always values, even if they begin with '-'.
                    if (newlinenum.Equals(0))
                    {
                        // Key, Value で分割する前提
                        var patternCheck = exp.Match(arg);

                        // -で始まっているか
                        if (patternCheck.Success)
                        {
                            currentKey = patternCheck.Groups[1].Value;
                            string separator = patternCheck.Groups[2].Value; // : must
                            // The offset is the combined length of dash, key and separator, e.g. 3
                            // for "-u:", so the value keeps everything after it.
                            int firstOffset = ("-" + currentKey + separator).Length;
                            val = arg.Substring(firstOffset);  // value location
                        }
                    }

                    // break leaves only the inner loop: the remaining lines of this argument are
                    // skipped, but later arguments are still parsed.
                    if (string.IsNullOrEmpty(currentKey))
                    {
                        // Valueのみで構成されているコマンドは搬送対象としない
                        break;
                    }

                    // Always appends, so a repeated key collects every value in argument order.
                    this.SetValue(currentKey, val, true);
                } // foreach newline
            } // foreach [-Key:Value -Key:Value] in console. [Raw"RawLineOnStdin\r\n"] in stdin.
        }

        /// <summary>
        /// conffile is dropped completely. For u, a and i, each value is split on commas, pieces
        /// containing &lt;&lt;...&gt;&gt; are discarded and the rest have surrounding double quotes
        /// trimmed. For example, "\"a.txt\",&lt;&lt;m.yml&gt;&gt;" becomes the single value a.txt.
        /// An absent key yields an empty copy, so the map indexer is never reached for it.
        /// </summary>
        protected void ModMailSettingPath()
        {
            string[] modKeys = { "u", "a", "conffile", "i" };

            foreach (var modKey in modKeys)
            {
                if (modKey.Equals("conffile"))
                {
                    this.ParamMap.Remove(modKey);
                    continue;
                }

                // Iterating a copy lets the live list in ParamMap be edited inside the loop;
                // removing each value and appending its pieces keeps the overall order.
                List<string> paramVal = new List<string>(this.GetValueList(modKey));

                foreach (var originalVal in paramVal)
                {
                    this.ParamMap[modKey].Remove(originalVal);

                    var splitAtt = originalVal.Split(',');

                    foreach (var oneatt in splitAtt)
                    {
                        Regex attPattern = new Regex(@"<<(.+)>>");

                        if (!attPattern.Match(oneatt).Success)
                        {
                            string modVal = oneatt.TrimStart(new char[] { '\"' }).TrimEnd(new char[] { '\"' });
                            this.ParamMap[modKey].Add(modVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first value that contains &lt;&lt;...&gt;&gt; anywhere. By default only the
        /// text between the markers is returned, otherwise the whole value. The match is greedy, so
        /// "&lt;&lt;a&gt;&gt;,&lt;&lt;b&gt;&gt;" yields "a&gt;&gt;,&lt;&lt;b". Empty when the key
        /// is missing or nothing matches.
        /// </summary>
        private string GetParameterFilePath(string attachmentKey, bool excludeBrackets = true)
        {
            string mailSettingPath = string.Empty;
            if (this.HasParam(attachmentKey))
            {
                var attList = this.GetValueList(attachmentKey);
                foreach (var item in attList)
                {
                    Regex attPattern = new Regex(@"<<(.+)>>");
                    string attPath = string.Empty;

                    var check = attPattern.Match(item);
                    if (check.Success)
                    {
                        if (excludeBrackets)
                        {
                            attPath = check.Groups[1].Value;
                        }
                        else
                        {
                            attPath = item;
                        }

                        mailSettingPath = attPath;

                        break;
                    }
                }
            }

            return mailSettingPath;
        }

        /// <summary>
        /// All ini values joined by a space, or empty when the key is absent.
        /// </summary>
        public string GetSenderIni
        {
            get
            {
                string senderkey = "ini";
                string senderIni = string.Empty;
                if (this.HasParam(senderkey))
                {
                    senderIni = this.GetValue(senderkey);
                }

                return senderIni;
            }
        }

        /// <summary>
        /// Removes the ini key if present; the string returned is the empty value it starts with.
        /// </summary>
        public string ModSenderIni()
        {
            string senderkey = "ini";
            string senderIni = string.Empty;
            if (this.HasParam(senderkey))
            {
                this.DeleteParam(senderkey);
            }

            return senderIni;
        }
    }
}
