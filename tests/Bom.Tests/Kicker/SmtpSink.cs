/*
 * Runs a minimal SMTP server on a loopback port chosen by the system and collects the DATA text of
 * every mail it receives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Bom.Tests.Kicker
{
    /// <summary>A local SMTP server on 127.0.0.1 that accepts every mail and keeps its text.</summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose; Port reads back the port that was actually bound.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        public SmtpSink()
        {
            _listener.Start();
            // The accept loop runs in the background and serves one client at a time.
            Task.Run(AcceptAsync);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public List<string> Messages { get; } = new List<string>();

        public void Dispose()
        {
            // Stopping the listener makes the pending accept throw, and the loop then returns.
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }

                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    // Every client first gets a 220 greeting, and each later command gets exactly
                    // one reply line.
                    writer.WriteLine("220 sink");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = line.Split(' ')[0].ToUpperInvariant();
                        if (verb == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            var text = new StringBuilder();
                            // Message lines are gathered until a line holding only "." or the end
                            // of the stream.
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                text.AppendLine(line);
                            }

                            lock (Messages)
                            {
                                Messages.Add(text.ToString());
                            }
                        }

                        // QUIT gets 221, a finished DATA gets 250 queued, and any other verb, such
                        // as EHLO or RCPT, gets 250 ok.
                        writer.WriteLine(verb == "QUIT" ? "221 bye" : verb == "DATA" ? "250 queued" : "250 ok");
                        if (verb == "QUIT")
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
