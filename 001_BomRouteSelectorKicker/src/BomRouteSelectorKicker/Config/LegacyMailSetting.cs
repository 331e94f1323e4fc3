/*
 * Reads the older text form of a mail setting. A line such as "-key:" starts a key, and every
 * following line up to the next key line is passed to SetValue under that key. The text comes from
 * the base ReadAllLines, given the Shift_JIS and YamlMailSetting encodings. Export is not
 * supported and throws.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace BomRouteSelectorKicker.Config
{
    public class LegacyMailSetting : MailSetting
    {
        public override string Extension()
        {
            return MailSetting.ExtText;
        }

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

        /// <summary>
        /// Group 1 is the key without the dash and without trailing colons: "-Subject:" gives
        /// "Subject", "-To" gives "To", and "-a:b:" gives "a:b".
        /// </summary>
        private readonly string keyPattern = @"^-(.+?):*$";

        public LegacyMailSetting(string filepath)
            : base(filepath)
        {
        }

        public override void Export()
        {
            throw new NotImplementedException("Export");
        }

        public override void Initialize()
        {
            Parse();
        }

        protected override void Parse()
        {
            string body = ReadAllLines(LegacyMailSetting.Enc, YamlMailSetting.Enc);
            if (!string.IsNullOrEmpty(body))
            {
                // Lines are split on CRLF only.
                string[] lines = body.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string currentKey = string.Empty;

                Regex keyCheckRegex = new Regex(keyPattern);
                foreach (string line in lines)
                {
                    Match mc = keyCheckRegex.Match(line);
                    if (mc.Success)
                    {
                        currentKey = mc.Groups[1].Value;
                    }
                    else
                    {
                        // Lines before the first key line are dropped. Lines after a key,
                        // including empty ones, all go to that key.
                        if (!string.IsNullOrEmpty(currentKey))
                        {
                            SetValue(currentKey, line);
                        }
                    }
                }
            }
        }
    }
}
