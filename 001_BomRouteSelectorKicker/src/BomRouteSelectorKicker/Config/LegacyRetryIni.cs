/*
 * Parses the older INI form of the retry settings into section, key and value triples stored
 * through SetValue. A "[name]" line switches the current section. A "key=value" line under a
 * section is stored. Other lines, and every line before the first section, are dropped. The text
 * comes from the base ReadAllLines, given the Shift_JIS and YamlMailSetting encodings, and is
 * split on CRLF only.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace BomRouteSelectorKicker.Config
{
    public class LegacyRetryIni : RetryIni
    {
        /// <summary>
        /// Must match the whole line, so "[Retry]" gives "Retry", while " [Retry]" with a leading
        /// space is not a section and is tried as a parameter.
        /// </summary>
        private const string KeySectionPattern = @"^\[([^\]]+)\]$";

        /// <summary>
        /// Not anchored, and nothing is trimmed. The key runs to the first '=' and the value takes
        /// the rest, so "a=b=c" gives "a" and "b=c", and "Count = 3" gives "Count " and " 3". A
        /// line with nothing before '=' does not match.
        /// </summary>
        private const string KeyParamPattern = @"([^=]+)=(.*)";

        public static Encoding Enc
        {
            get
            {
                return Encoding.GetEncoding("shift-jis");
            }
        }

        public static int CodePage
        {
            get
            {
                return Enc.CodePage;
            }
        }

        public override string Extension()
        {
            return RetryIni.ExtIni;
        }

        public LegacyRetryIni(string file)
            : base(file)
        {
        }

        public override void Initialize()
        {
            ParseText();
        }

        protected override void ParseText()
        {
            string body = ReadAllLines(LegacyRetryIni.Enc, YamlMailSetting.Enc);
            if (!string.IsNullOrEmpty(body))
            {
                string[] lines = body.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string currentSection = string.Empty;

                Regex keySectionRegex = new Regex(KeySectionPattern);
                foreach (string line in lines)
                {
                    Match sectionMatch = keySectionRegex.Match(line);
                    if (sectionMatch.Success)
                    {
                        currentSection = sectionMatch.Groups[1].Value;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(currentSection))
                        {
                            Regex keyParamRegex = new Regex(KeyParamPattern);
                            Match keyParamMatch = keyParamRegex.Match(line);
                            if (keyParamMatch.Success)
                            {
                                string key = keyParamMatch.Groups[1].Value;
                                string value = keyParamMatch.Groups[2].Value;
                                this.SetValue(currentSection, key, value);
                            }
                        }
                    }
                }
            }
        }
    }
}
