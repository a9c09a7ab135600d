/*
 * Runs FLibMail, FLibFTP, FLibTCPIP and FLibComputer against real endpoints on the loopback
 * interface. Server starts a python3 module as a child process, waits until its port accepts TCP
 * connections, and kills it on Dispose. The mail and FTP tests then inspect the files those
 * servers write. The Wake-on-LAN test listens with its own UDP socket, and the DNS test compares
 * results with the platform resolver.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // Real servers from Debian's packages (python3-aiosmtpd, python3-pyftpdlib) on 127.0.0.1,
    // started and stopped by the tests.
    public class NetworkTests
    {
        /// <summary>
        /// Owns one child process; pass the port its arguments make it listen on, so the wait below
        /// knows where to connect.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly Process m_process;

            public Server(int port, params string[] arguments)
            {
                m_process = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Join(" ", arguments))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                // Both pipes are read asynchronously with no-op handlers, because an unread
                // redirected pipe can fill up and stall the child.
                m_process.OutputDataReceived += (s, e) => { };
                m_process.ErrorDataReceived += (s, e) => { };
                m_process.BeginOutputReadLine();
                m_process.BeginErrorReadLine();
                // Up to 100 tries 100 ms apart, about ten seconds, before giving up.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        // A completed connect means the server is listening; the probe connection
                        // is closed at once.
                        using (new TcpClient("127.0.0.1", port))
                            return;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
                // Kills the child before throwing, so it does not outlive the failed test.
                Dispose();
                throw new InvalidOperationException("The server on port " + port + " did not start.");
            }

            public void Dispose()
            {
                // Kill throws on a process that has already exited, hence the check.
                if (!m_process.HasExited)
                    m_process.Kill();
                m_process.WaitForExit();
            }
        }

        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "FuncLibNet" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void MailIsSentToTheRecipientsKept()
        {
            var maildir = Path.Combine(NewFolder(), "maildir");
            // The Mailbox handler stores each message as a file in the maildir's new folder.
            using (new Server(25, "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox", maildir))
            {
                var mail = new FLibMail(TestProvider.Create(), "127.0.0.1", "funclib@example.com", "Disk report", "Disk C: is healthy");
                Assert.True(mail.AddRecipient("ops@example.com"));
                Assert.True(mail.AddRecipient("removed@example.com"));
                Assert.True(mail.AddRecipient("boss@example.com"));
                // Rejected addresses are not kept.
                Assert.False(mail.AddRecipient("not an address"));
                mail.RemoveRecipient("removed@example.com");
                // Removal keeps the order of the remaining recipients.
                Assert.Equal(new[] { "ops@example.com", "boss@example.com" }, mail.Recipients);
                Assert.True(mail.Send());

                var message = File.ReadAllText(Directory.GetFiles(Path.Combine(maildir, "new")).Single());
                // These headers record the envelope sender and recipients as the server received
                // them.
                Assert.Contains("X-MailFrom: funclib@example.com", message);
                Assert.Contains("X-RcptTo: ops@example.com, boss@example.com", message);
                Assert.Contains("Subject: Disk report", message);
                Assert.Contains("Disk C: is healthy", Body(message));

                mail.RemoveAllRecipients();
                Assert.Empty(mail.Recipients);
            }
            // An .invalid host never resolves, so Send reports false.
            Assert.False(new FLibMail(TestProvider.Create(), "no-such-host.invalid", "funclib@example.com", "s", "b").Send());
        }

        // The body as sent: base64 is decoded, quoted-printable soft breaks are joined.
        private static string Body(string message)
        {
            // Headers end at the first empty line, and only the header part is searched for the
            // encoding.
            int split = message.IndexOf("\n\n", StringComparison.Ordinal);
            string body = message.Substring(split + 2);
            if (message.Substring(0, split).IndexOf("Content-Transfer-Encoding: base64", StringComparison.OrdinalIgnoreCase) >= 0)
                return Encoding.UTF8.GetString(Convert.FromBase64String(body.Trim()));
            return body.Replace("=\n", string.Empty);
        }

        [Fact]
        public void FilesAreUploadedByFtp()
        {
            var root = NewFolder();
            // The file lives outside the FTP root, so finding it in the root proves the upload.
            var file = Path.Combine(NewFolder(), "report.txt");
            File.WriteAllText(file, "uploaded by FuncLib");
            // Serves root to account funclib with password secret and write access.
            using (new Server(2121, "-m pyftpdlib -i 127.0.0.1 -p 2121 -u funclib -P secret -w -d", root))
            {
                var ftp = new FLibFTP(TestProvider.Create());
                Assert.True(ftp.UploadFile("ftp://127.0.0.1:2121", file, "funclib", "secret"));
                Assert.Equal("uploaded by FuncLib", File.ReadAllText(Path.Combine(root, "report.txt")));
                // A rejected login gives false.
                Assert.False(ftp.UploadFile("ftp://127.0.0.1:2121", file, "funclib", "wrong"));
            }
        }

        [Fact]
        public void WakeOnLanPacketReachesTheListener()
        {
            // Port 0 lets the system pick a free port, which is read back on the next line.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
                var tcpip = new FLibTCPIP(TestProvider.Create());
                Assert.True(tcpip.SendWoLMagicPackage("ECB0C9378C90", IPAddress.Loopback, port, 0));
                var remote = new IPEndPoint(IPAddress.Any, 0);
                listener.Client.ReceiveTimeout = 5000;
                byte[] packet = listener.Receive(ref remote);
                // 6 bytes of 0xFF plus 16 copies of the 6-byte MAC: 6 + 16 × 6 = 102.
                Assert.Equal(102, packet.Length);
                Assert.All(packet.Take(6), b => Assert.Equal(0xFF, b));
                var mac = new byte[] { 0xEC, 0xB0, 0xC9, 0x37, 0x8C, 0x90 };
                for (int i = 0; i < 16; i++)
                    Assert.Equal(mac, packet.Skip(6 + i * 6).Take(6));
                // "ZZ" is not hex, so nothing is sent.
                Assert.False(tcpip.SendWoLMagicPackage("ZZB0C9378C90", IPAddress.Loopback, port, 1));
            }

            // As intended, to a broadcast address: 127.255.255.255 is loopback's.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                // Bound to Any rather than loopback, so it receives the broadcast.
                int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
                Assert.True(new FLibTCPIP(TestProvider.Create()).SendWoLMagicPackage("ECB0C9378C90", IPAddress.Parse("127.255.255.255"), port, 1));
                listener.Client.ReceiveTimeout = 5000;
                var remote = new IPEndPoint(IPAddress.Any, 0);
                Assert.Equal(102, listener.Receive(ref remote).Length);
            }
        }

        [Fact]
        public void DnsHostNamesAreResolved()
        {
            var computer = new FLibComputer(TestProvider.Create());
            Assert.Equal(Dns.GetHostEntry(Environment.MachineName).HostName, computer.GetDNSHostName(Environment.MachineName));
            // localhost resolves to itself, and an unresolvable name gives an empty string.
            Assert.Equal("localhost", computer.GetDNSHostName("localhost"));
            Assert.Equal(string.Empty, computer.GetDNSHostName("no-such-host.invalid"));
        }
    }
}
