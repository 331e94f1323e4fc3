/*
 * Loads the [BOM] section of a Shift_JIS INI file into read-only settings for the send routes
 * (HTTPS and SMTP), the recipients and the proxy, and derives route-order flags from the SendType
 * text. ReadFile must run before the properties mean anything. Until then the strings are null,
 * the flags are false and SendTo is empty. Each call replaces every value it reads. Boolean keys
 * read as false when they are missing or not accepted by bool.TryParse, and a blank or malformed
 * PAC URL becomes null. The proxy password is stored as read and is decrypted on each get when
 * UseProxyEncrypt is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using IniParser;
using IniParser.Model;

namespace BomRouteSelectorKicker.Config
{
    public class BomIMailHttps
    {
        public string SendType { get; private set; }

        public List<string> SendTo { get; private set; } = new List<string>();

        public bool ProxyAutoDetect { get; private set; }

        public bool ProxyConfigTool { get; private set; }

        public bool ProxyIEConfig { get; private set; }

        public string ProxyIEConfigUserSID { get; private set; }

        public Uri ProxyPACFileURL { get; private set; }

        /// <summary>
        /// True only when ReadFile parsed ProxyPACFileURL into a Uri, so a blank or malformed URL
        /// switches the PAC source off.
        /// </summary>
        public bool ProxyPAC
        {
            get
            {
                return ProxyPACFileURL != null;
            }
        }

        public string ProxyServerAddr { get; private set; }

        public string ProxyServerPort { get; private set; }

        public string ProxyServerUser { get; private set; }

        private string _proxyServerPassword;

        /// <summary>
        /// Decrypts on every read when IsProxyEncrypt is set. Otherwise it returns the raw INI
        /// text, which is null when the key is absent.
        /// </summary>
        public string ProxyServerPassword
        {
            get
            {
                return this.IsProxyEncrypt
                       ? BomHttps.Crypt.BUS.Crypt.Decrypt(_proxyServerPassword)
                       : _proxyServerPassword;
            }
        }

        public bool IsProxyEncrypt { get; private set; }

        public bool UseWinInet { get; private set; }

        /// <summary>
        /// Has no key of its own and mirrors UseWinInet, so setting UseWinInet=true also makes the
        /// proxy use NTLM.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "NTLM", Justification = "NTLMは大文字単語なので無視")]
        public bool IsProxyNTLMAuth
        {
            get
            {
                return UseWinInet;
            }
        }

        /// <summary>
        /// A substring test, not an exact match, so "HTTPS,SMTP" makes both this and
        /// SendTypeSmtpExist true.
        /// </summary>
        public bool SendTypeHttpsExist
        {
            get
            {
                return !string.IsNullOrEmpty(this.SendType)
                    && this.SendType.IndexOf("HTTPS", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        public bool SendTypeSmtpExist
        {
            get
            {
                return !string.IsNullOrEmpty(this.SendType)
                    && this.SendType.IndexOf("SMTP", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// Both Only flags are false when SendType names both routes or neither.
        /// </summary>
        public bool SMTPOnly
        {
            get
            {
                return this.SendTypeSmtpExist && !this.SendTypeHttpsExist;
            }
        }

        public bool HTTPSOnly
        {
            get
            {
                return this.SendTypeHttpsExist && !this.SendTypeSmtpExist;
            }
        }

        /// <summary>
        /// True only when "HTTPS" sits at index 0. "HTTPS,SMTP" gives true, "SMTP,HTTPS" gives
        /// false, and " HTTPS" with a leading space also gives false.
        /// </summary>
        public bool HTTPSFirst
        {
            get
            {
                if (!this.SendTypeHttpsExist)
                {
                    return false;
                }

                return this.SendType.IndexOf("HTTPS", StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        public bool SMTPFirst
        {
            get
            {
                if (!this.SendTypeSmtpExist)
                {
                    return false;
                }

                return this.SendType.IndexOf("SMTP", StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        public void ReadFile(string path)
        {
            // Fails before parsing, so a missing file leaves every property as it was.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File Not Found.", path);
            }

            var parser = new FileIniDataParser();
            // Only the BOM section is read, and the file is decoded as Shift_JIS.
            KeyDataCollection section = parser.ReadFile(path, Encoding.GetEncoding("shift_jis"))["BOM"];

            this.SendType = section["SendType"];
            this.SendTo = GetCsvToList(section, "SendTo");

            this.ProxyAutoDetect = GetSectionKey(section, "ProxyAutoDetect");
            this.ProxyConfigTool = GetSectionKey(section, "ProxyConfigTool");
            this.ProxyIEConfig = GetSectionKey(section, "ProxyIEConfig");
            this.ProxyIEConfigUserSID = section["ProxyIEConfigUserSID"];
            this.ProxyPACFileURL = GetPacUri(section);

            this.ProxyServerAddr = section["ProxyServerAddr"];
            this.ProxyServerPort = section["ProxyServerPort"];
            this.ProxyServerUser = section["ProxyServerUser"];
            this._proxyServerPassword = section["ProxyServerPassword"];
            this.IsProxyEncrypt = GetSectionKey(section, "UseProxyEncrypt");
            this.UseWinInet = GetSectionKey(section, "UseWinInet");
        }

        /// <summary>
        /// Splits on commas and drops empty entries without trimming, so "a@x, b@y,," gives "a@x"
        /// and " b@y". A missing or empty key gives an empty list.
        /// </summary>
        private static List<string> GetCsvToList(KeyDataCollection section, string key)
        {
            var buffer = section[key];
            if (string.IsNullOrEmpty(buffer))
            {
                return new List<string>();
            }

            return buffer.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Any value that bool.TryParse rejects, including a missing key, counts as false.
        /// </summary>
        private static bool GetSectionKey(KeyDataCollection section, string key)
        {
            var buffer = section[key];
            if (bool.TryParse(buffer, out var result))
            {
                return result;
            }

            return false;
        }

        /// <summary>
        /// new Uri needs an absolute URI. Relative or malformed text is logged to the console and
        /// treated as no PAC.
        /// </summary>
        private static Uri GetPacUri(KeyDataCollection section)
        {
            var buffer = section["ProxyPACFileURL"];
            if (string.IsNullOrEmpty(buffer))
            {
                return null;
            }

            try
            {
                return new Uri(buffer);
            }
            catch (UriFormatException e)
            {
                Console.WriteLine("ProxyPACFileURLの形式がURI形式ではありません。(" + e.Message + ")");
            }

            return null;
        }
    }
}
