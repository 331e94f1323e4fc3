/*
 * Runs the kicker's -Convert mode and checks that it writes a MailSetting YAML file into the work
 * folder, or writes none when the options are invalid.
 */
using System.IO;
using System.Linq;
using BomRouteSelectorKicker;
using Xunit;

namespace Bom.Tests.Kicker
{
    public class ConvertTests
    {
        [Fact]
        public void ConvertWritesTheMailSettingAndLaunchesNothing()
        {
            string work = KickerInstall.WorkDir;
            // Files already present are recorded so that Except below isolates the one file this
            // run creates.
            string[] before = Directory.Exists(work) ? Directory.GetFiles(work, "*_MailSetting.yml") : new string[0];

            var (code, output) = TestEnvironment.Run(Program.Main,
                "-Convert", "-h:smtp.example.com", "-h1:2525", "-f:from@example.com", "-t:to@example.com", "-s:Disk alert", "-m:Disk C: is full");

            Assert.Equal(0, code);
            string yml = Directory.GetFiles(work, "*_MailSetting.yml").Except(before).Single();
            string text = File.ReadAllText(yml);
            // The host from -h and the port from -h1 are written together as host:port.
            Assert.Contains("smtp.example.com:2525", text);
            Assert.Contains("Disk C: is full", text);
            // The -Convert switch itself is not stored among the written settings.
            Assert.DoesNotContain("Convert", text);
            // No child program was looked for, let alone started.
            Assert.DoesNotContain("BomRouteSelector.exe", output);
        }

        [Fact]
        public void OptionsThatDoNotConvertWriteNothing()
        {
            string work = KickerInstall.WorkDir;
            string[] before = Directory.Exists(work) ? Directory.GetFiles(work, "*_MailSetting.yml") : new string[0];

            // A port given without a host ends the run with ErrorInvalidParameter, and the file
            // list is unchanged.
            var (code, _) = TestEnvironment.Run(Program.Main, "-Convert", "-h1:2525", "-f:from@example.com", "-t:to@example.com", "-s:port without host");

            Assert.Equal((int)ResultCode.ErrorInvalidParameter, code);
            Assert.Equal(before, Directory.GetFiles(work, "*_MailSetting.yml"));
        }

        [Fact]
        public void EmptyToAddressPrintsTheResourceMessage()
        {
            // Reading Root lays out the install folder and its registry values before Main runs.
            _ = KickerInstall.Root;

            var (code, output) = TestEnvironment.Run(Program.Main, "-Convert", "-h:smtp.example.com", "-t:", "-s:x");

            Assert.Equal(0, code);
            // An empty -t value still exits with 0 but prints a message that names the option as
            // "(-t)".
            Assert.Contains("(-t)", output);
        }
    }
}
