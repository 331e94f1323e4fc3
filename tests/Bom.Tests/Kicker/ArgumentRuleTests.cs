/*
 * Checks how the kicker reads keys and values from the command line, from text and YAML setting
 * files, and from the IE proxy setting stored in the registry.
 */
using System.IO;
using System.Text;
using BomRouteSelectorKicker.Arguments;
using BomRouteSelectorKicker.Config;
using Microsoft.Win32;
using Xunit;

namespace Bom.Tests.Kicker
{
    public class ArgumentRuleTests
    {
        [Fact]
        public void AKeyIsTakenOnlyAtTheStartOfAnArgument()
        {
            // The first key is given as "-s" followed by a separate value, and the second as "-t:"
            // with its value after the colon.
            var cmd = new BomCmd(new[] { "-s", "Subject with-dash", "-t:to@example.com" });

            // The "-dash" inside the subject is not at the start of an argument, so it does not
            // become a key.
            Assert.False(cmd.HasParam("dash"));
            Assert.Contains("Subject with-dash", cmd.GetValueList("s"));
            Assert.Equal("to@example.com", cmd.GetValue("t"));
        }

        [Fact]
        public void SettingFilesDropTheColonAfterAKey()
        {
            string dir = TestEnvironment.NewFolder("settings");
            string txt = Path.Combine(dir, "mail.txt");
            // The text file puts each key and its value on separate lines, and its key is written
            // with a colon.
            File.WriteAllText(txt, "-t:\r\nto@example.com\r\n-s\r\nsubject\r\n", Encoding.GetEncoding("shift-jis"));
            string yml = Path.Combine(dir, "mail.yml");
            // The YAML form gives the same key, colon included, as a quoted string.
            File.WriteAllText(yml, "parameters:\n- key: '-t:'\n  value: to@example.com\n");

            foreach (string path in new[] { txt, yml })
            {
                MailSetting setting = MailSetting.Create(path);
                setting.Initialize();

                // Both file forms strip the colon, so the key can be looked up only as "t".
                Assert.False(setting.HasParam("t:"));
                Assert.Equal("to@example.com", setting.GetValue("t"));
            }
        }

        [Fact]
        public void AnIeProxyListByProtocolGivesTheHttpsProxy()
        {
            // A per-protocol proxy list is written under the HKEY_USERS branch of the SID that the
            // ini names below.
            using (RegistryKey key = Registry.Users.CreateSubKey(@"S-1-5-21-7\Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                key.SetValue("ProxyServer", "http=proxy1:8080;https=proxy2:8443");
            }

            string ini = Path.Combine(TestEnvironment.NewFolder("settings"), "https.ini");
            File.WriteAllText(ini, "[BOM]\r\nSendType=HTTPS\r\nSendTo=localhost\r\nProxyIEConfig=true\r\nProxyIEConfigUserSID=S-1-5-21-7\r\n");
            var https = new BomIMailHttps();
            https.ReadFile(ini);

            // Of the two entries, the https one is chosen for the HTTPS send, giving "--proxy
            // proxy2:8443" followed by CRLF.
            Assert.Equal(new[] { "--proxy proxy2:8443\r\n" }, new CURLProxy(https).Build("localhost"));
        }

        [Fact]
        public void YamlLiteralBlockSplitsIntoOneValueALine()
        {
            string yml = Path.Combine(TestEnvironment.NewFolder("settings"), "mail.yml");
            // The value is a literal block with the "|-" indicator, which drops the final newline;
            // each of its two lines becomes a separate value.
            File.WriteAllText(yml, "parameters:\n- key: t\n  value: |-\n    to@example.com\n    cc@example.com\n");

            MailSetting setting = MailSetting.Create(yml);
            setting.Initialize();

            Assert.Equal(new[] { "to@example.com", "cc@example.com" }, setting.GetValueList("t"));
        }
    }
}
