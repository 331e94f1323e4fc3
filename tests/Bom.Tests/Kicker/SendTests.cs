/*
 * Sends notifications through the kicker over HTTPS, SMTP and fallback orders, and checks where
 * each one lands. SendFixture starts one receive service and one SMTP sink for the whole class and
 * stores the service token in the kicker's settings as a curl header. Each test writes an ini
 * naming the send type and the HTTPS port, runs Program.Main with mail options, and then reads the
 * service's save folder or the sink's message list. A port of 1 stands for an unreachable
 * endpoint, which pushes the kicker into fallback or into leaving a retry file. Tests that change
 * shared settings put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using BomRouteSelectorKicker;
using Xunit;

namespace Bom.Tests.Kicker
{
    /// <summary>002's service and an SMTP sink, with the kicker's curl authorization set to a token of the service.</summary>
    public sealed class SendFixture : IDisposable
    {
        /// <summary>
        /// Property initializers run before this body, so the service has started and logged in by
        /// the time its token goes into the Bearer header.
        /// </summary>
        public SendFixture()
        {
            Settings["CurlHttpsAuthorizationParameter"] = "-H \"Authorization: Bearer " + Service.Token + "\"";
        }

        /// <summary>
        /// Reaches the kicker's generated Settings.Default through reflection, so tests can read
        /// and change its values in this process.
        /// </summary>
        public static ApplicationSettingsBase Settings => (ApplicationSettingsBase)typeof(Program).Assembly
            .GetType("BomRouteSelectorKicker.Properties.Settings").GetProperty("Default").GetValue(null);

        public ReceiveService Service { get; } = new ReceiveService();

        public SmtpSink Sink { get; } = new SmtpSink();

        public void Dispose()
        {
            Service.Dispose();
            Sink.Dispose();
        }
    }

    /// <summary>
    /// xUnit gives every test in this class the same fixture, so the service, the sink and the
    /// settings are shared among them.
    /// </summary>
    public class SendTests : IClassFixture<SendFixture>
    {
        private readonly SendFixture _fixture;
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets a fresh folder and its
        /// own error folder.
        /// </summary>
        private readonly string _folder = TestEnvironment.NewFolder("send");

        public SendTests(SendFixture fixture)
        {
            _fixture = fixture;
            _ = KickerInstall.Root;
        }

        private string ErrorFolder => Path.Combine(_folder, "error");

        [Fact]
        public void HttpsNotificationLandsInTheServiceFolder()
        {
            Assert.Equal(0, Send("HTTPS", "https only"));

            Assert.Contains(Saved(), text => text.Contains("https only"));
        }

        [Fact]
        public void SmtpNotificationReachesTheSink()
        {
            Assert.Equal(0, Send("SMTP", "smtp only"));

            Assert.Contains(Mails(), text => text.Contains("smtp only"));
        }

        [Fact]
        public void SmtpFirstFallsBackToHttpsWhenTheSmtpHostIsDown()
        {
            // SMTP is tried first on port 1, which nothing serves, so delivery has to come through
            // HTTPS.
            Assert.Equal(0, Send("SMTP,HTTPS", "smtp down", smtpPort: 1));

            Assert.Contains(Saved(), text => text.Contains("smtp down"));
        }

        [Fact]
        public void HttpsFirstFallsBackToSmtp()
        {
            Assert.Equal(0, Send("HTTPS,SMTP", "https down", httpsPort: 1));

            Assert.Contains(Mails(), text => text.Contains("https down"));
            // A fallback that succeeds leaves no retry file behind.
            Assert.Empty(Directory.GetFiles(ErrorFolder));
        }

        [Fact]
        public void FailedHttpsOnlySendLeavesARetryFileThatRetrySends()
        {
            // With HTTPS as the only route and the port unreachable, the send fails and leaves
            // exactly one retry file.
            Assert.NotEqual(0, Send("HTTPS", "retry me", httpsPort: 1));

            Assert.DoesNotContain(Mails(), text => text.Contains("retry me"));
            string retryFile = Assert.Single(Directory.GetFiles(ErrorFolder));

            // -Retry resends the files in the error folder through an ini pointing at the live
            // service port, and deletes each file once it is sent.
            var (code, _) = TestEnvironment.Run(Program.Main, "-Retry", "-folder:" + ErrorFolder, "-ini:" + Ini("HTTPS", _fixture.Service.Port), "-httpsparameter:-k");

            Assert.Equal(0, code);
            Assert.False(File.Exists(retryFile));
            Assert.Contains(Saved(), text => text.Contains("retry me"));
        }

        [Fact]
        public void ARetryTitleWithASpaceNamesTheRetryFile()
        {
            // The subject "disk/full" becomes "disk full" once the slash is replaced by a space;
            // the value is set back to "_" in finally because the settings are shared.
            SendFixture.Settings["InvalidPathCharConv"] = " ";
            try
            {
                Assert.NotEqual(0, Send("HTTPS", "spaced", httpsPort: 1, subject: "disk/full"));
            }
            finally
            {
                SendFixture.Settings["InvalidPathCharConv"] = "_";
            }

            Assert.EndsWith("disk full.yml", Assert.Single(Directory.GetFiles(ErrorFolder)));
        }

        [Fact]
        public void ARouterThatCannotStartFailsTheSend()
        {
            string router = TestEnvironment.NewFolder("router");
            // A file with the router's name that is not a real program makes the send end with
            // ErrorPathNotFound.
            File.WriteAllText(Path.Combine(router, "BomRouteSelector.exe"), "not a program");
            SendFixture.Settings["SelectorPath"] = router;
            try
            {
                Assert.Equal((int)ResultCode.ErrorPathNotFound, Send("SMTP", "never started"));
            }
            finally
            {
                SendFixture.Settings["SelectorPath"] = string.Empty;
            }
        }

        [Fact]
        public void ArchiveSendsAndDeletesTheMatchingFiles()
        {
            string archive = Path.Combine(_folder, "archive");
            Directory.CreateDirectory(archive);
            // A GUID in the name keeps this file apart from those of other tests in the shared
            // save folder.
            string name = "report-" + Guid.NewGuid().ToString("N") + ".log";
            File.WriteAllText(Path.Combine(archive, name), "archived");
            File.WriteAllText(Path.Combine(archive, "keep.dat"), "not matched");

            // Only names matching .*\.log are sent, so keep.dat has to remain in the archive
            // folder.
            var (code, _) = TestEnvironment.Run(Program.Main, "-Archive", "-folder:" + archive, @"-filesearchregex:.*\.log",
                "-ini:" + Ini("HTTPS", _fixture.Service.Port), "-h:127.0.0.1", "-f:from@example.com", "-t:to@example.com", "-s:archive", "-httpsparameter:-k");

            Assert.Equal(0, code);
            Assert.Equal(new[] { "keep.dat" }, Directory.GetFiles(archive).Select(Path.GetFileName));
            Assert.Equal("archived", File.ReadAllText(Path.Combine(_fixture.Service.SavePath, name)));
        }

        private int Send(string sendType, string body, int? smtpPort = null, int? httpsPort = null, string subject = "alert")
        {
            // -h1 sets the SMTP port, and -httpsparameter:-k lets curl accept the service's
            // development certificate.
            var (code, _) = TestEnvironment.Run(Program.Main,
                "-ini:" + Ini(sendType, httpsPort ?? _fixture.Service.Port), "-eout:" + ErrorFolder,
                "-h:127.0.0.1", "-h1:" + (smtpPort ?? _fixture.Sink.Port), "-f:from@example.com", "-t:to@example.com", "-s:" + subject, "-m:" + body, "-httpsparameter:-k");
            return code;
        }

        private string Ini(string sendType, int port)
        {
            // The file name is built from the send type and port, for example "SMTP,HTTPS" on port
            // 5001 gives "SMTP_HTTPS5001.ini".
            string path = Path.Combine(_folder, sendType.Replace(",", "_") + port + ".ini");
            File.WriteAllText(path, $"[BOM]\r\nSendType={sendType}\r\nSendTo=localhost:{port}\r\n");
            return path;
        }

        private IEnumerable<string> Saved() => Directory.GetFiles(_fixture.Service.SavePath).Select(File.ReadAllText);

        private IEnumerable<string> Mails()
        {
            // Locks the same list the sink locks while adding, and returns a copy taken under that
            // lock.
            lock (_fixture.Sink.Messages)
            {
                return _fixture.Sink.Messages.ToList();
            }
        }
    }
}
