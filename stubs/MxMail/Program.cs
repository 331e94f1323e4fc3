// Stand-in for the product's SMTP mail sender MxMail.exe, which can't be had here. It takes
// "-paramfile:<mail setting YAML>" as BomRouteSelector passes it, then "-key:value" options that
// override the file's keys, and sends the mail with System.Net.Mail: h (host[:port]), f, t, cc,
// bcc, s (subject), m (body lines), a (comma-separated attachments). Exit code 0 on success, else
// the SMTP status code, or 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using YamlDotNet.Serialization;

namespace MxMail
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var values = new Dictionary<string, List<string>>();
            var option = new Regex(@"^-([^:]+):(.*)$", RegexOptions.Singleline);
            foreach (string arg in args)
            {
                Match m = option.Match(arg);
                if (!m.Success)
                {
                    continue;
                }

                if (m.Groups[1].Value == "paramfile")
                {
                    foreach (var p in ReadSetting(m.Groups[2].Value))
                    {
                        values[p.Key] = p.Value;
                    }
                }
                else
                {
                    values[m.Groups[1].Value] = new List<string> { m.Groups[2].Value };
                }
            }

            try
            {
                Send(values);
                Console.WriteLine("MxMail: sent to " + Get(values, "t"));
                return 0;
            }
            catch (SmtpException e)
            {
                Console.WriteLine("MxMail: " + e.Message);
                return e.StatusCode == SmtpStatusCode.GeneralFailure ? 1 : (int)e.StatusCode;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                Console.WriteLine("MxMail: " + e.Message);
                return 1;
            }
        }

        private static Dictionary<string, List<string>> ReadSetting(string path)
        {
            var doc = new DeserializerBuilder().Build()
                .Deserialize<Dictionary<string, List<Dictionary<string, string>>>>(File.ReadAllText(path.Trim('"')));
            return doc["parameters"].ToDictionary(
                p => p["key"],
                p => (p.ContainsKey("value") ? p["value"] ?? string.Empty : string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).ToList());
        }

        private static string Get(Dictionary<string, List<string>> values, string key, string separator = " ")
        {
            return values.TryGetValue(key, out var list) ? string.Join(separator, list) : string.Empty;
        }

        private static void Send(Dictionary<string, List<string>> values)
        {
            string[] host = Get(values, "h").Split(':');
            using (var message = new MailMessage(Get(values, "f"), Get(values, "t")))
            using (var client = new SmtpClient(host[0], host.Length > 1 ? int.Parse(host[1]) : 25))
            {
                foreach (var address in new[] { "cc", "bcc" }.Where(values.ContainsKey))
                {
                    (address == "cc" ? message.CC : message.Bcc).Add(Get(values, address, ","));
                }

                message.Subject = Get(values, "s");
                message.Body = Get(values, "m", "\r\n");
                foreach (string file in Get(values, "a", ",").Split(',').Select(f => f.Trim('"')).Where(f => f.Length > 0))
                {
                    message.Attachments.Add(new Attachment(file));
                }

                client.Send(message);
            }
        }
    }
}
