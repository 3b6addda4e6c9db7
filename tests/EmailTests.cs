/*
 * Drives the e-mail path end to end against an in-process netDumbster SMTP server on a random
 * loopback port. xUnit builds a fresh EmailTests for each test, so each test gets its own
 * temporary log folder, its own server and its own notifier with the alert and status templates.
 * CommandAfterGreeting replaces the server with a raw TCP peer that records the client's first
 * command after EHLO, which shows whether a login was tried. EmailFormatterTests checks
 * placeholder substitution under a fixed culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using netDumbster.smtp;
using Xunit;

namespace SelveLix.Common.Tests
{
    /// <summary>
    /// The caller's part: a notifier that sends the template of a type, with the data as the
    /// attachment's path.
    /// </summary>
    public class TestNotifier : BaseEmailNotifier
    {
        public TestNotifier(int port)
        {
            SMTP = "127.0.0.1";
            Port = port;
            SMTPUsername = String.Empty;
            SMTPPassword = String.Empty;
            From = "monitor@example.org";
            AlertTo = "alert@example.org";
            StatusTo = "status@example.org";
        }

        public override void Notify(String type, Object data)
        {
            Notification notification = (Notification)Messages[type];
            // A null data value becomes an empty path, which the status send below relies on.
            SendCommon(notification.Message, notification.Subject, (String)data ?? String.Empty, notification);
        }
    }

    public class EmailTests : IDisposable
    {
        private readonly String _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        /// <summary>
        /// A random port keeps parallel or repeated runs from clashing over a fixed SMTP port.
        /// </summary>
        private readonly SimpleSmtpServer _server = netDumbster.smtp.Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
        private readonly TestNotifier _notifier;

        public EmailTests()
        {
            // The log folder is set before any send, so the failure test can read error.log from
            // it.
            ExceptionHandler.LogDirectory = _folder;
            _notifier = new TestNotifier(_server.Configuration.Port);
            _notifier.AddMessage(new Notification("alert", "Too hot", "Reading above the limit", false));
            _notifier.AddMessage(new Notification("status", "Status", "All is well", true));
        }

        public void Dispose()
        {
            _server.Stop();
            // ExceptionHandler is static, so the directory is cleared before the folder is
            // deleted. This keeps later tests from logging into a path that no longer exists.
            ExceptionHandler.LogDirectory = String.Empty;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StatusGoesToStatusToAndAlertToAlertToWithItsAttachment()
        {
            String attachment = Path.Combine(_folder, "graph.csv");
            File.WriteAllText(attachment, "time,temperature");
            // A second "status" template is added, yet the test expects the subject "Status", so
            // the first template registered for a type must stay in use.
            _notifier.AddMessage(new Notification("status", "Ignored", "A second status template", true));

            _notifier.Notify("status", null);
            _notifier.Notify("alert", attachment);

            Assert.Equal(2, _server.ReceivedEmailCount);
            SmtpMessage status = _server.ReceivedEmail.Single(m => m.Subject == "Status");
            Assert.Equal("status@example.org", Assert.Single(status.ToAddresses).Address);
            Assert.Equal("monitor@example.org", status.FromAddress.Address);
            Assert.Contains("All is well", status.Data);
            // The Date header must end in +0000, so the message date is written in UTC.
            Assert.EndsWith("+0000", Assert.Single(status.Headers.GetValues("Date")));

            SmtpMessage alert = _server.ReceivedEmail.Single(m => m.Subject == "Too hot");
            Assert.Equal("alert@example.org", Assert.Single(alert.ToAddresses).Address);
            // The raw message must carry both the attachment's file name and its contents.
            Assert.Contains("graph.csv", alert.Data);
            Assert.Contains("time,temperature", alert.Data);
        }

        [Fact]
        public void AMissingAttachmentIsSkippedAndTheMessageStillSent()
        {
            _notifier.Notify("alert", Path.Combine(_folder, "missing.csv"));

            SmtpMessage alert = Assert.Single(_server.ReceivedEmail);
            Assert.Contains("Reading above the limit", alert.Data);
            Assert.DoesNotContain("missing.csv", alert.Data);
        }

        /// <summary>
        /// Answers the greeting and EHLO, offering AUTH, and returns the client's next command.
        /// </summary>
        private String CommandAfterGreeting(TestNotifier notifier)
        {
            // Port 0 lets the operating system pick a free port, which is then written into the
            // notifier.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            notifier.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task<String> peer = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 test");
                    reader.ReadLine();
                    // A hyphen after 250 marks a continuation line, and the last line offers AUTH
                    // PLAIN. The client therefore either logs in or goes straight to MAIL FROM.
                    writer.WriteLine("250-test");
                    writer.WriteLine("250 AUTH PLAIN");
                    return reader.ReadLine();
                }
            });
            // The peer closes the connection after reading one command, so Notify must fail. This
            // also shows that send errors propagate to the caller.
            Assert.ThrowsAny<Exception>(() => notifier.Notify("alert", null));
            listener.Stop();
            return peer.Result;
        }

        [Fact]
        public void CredentialsAreUsedOnlyWhenBothAreNonBlank()
        {
            _notifier.SMTPUsername = "alice";
            _notifier.SMTPPassword = "s3cret";
            // This is the SASL PLAIN initial response: an empty authorization identity, NUL, the
            // user, NUL, the password, all Base64-encoded.
            Assert.Equal("AUTH PLAIN " + Convert.ToBase64String(Encoding.UTF8.GetBytes("\0alice\0s3cret")), CommandAfterGreeting(_notifier));

            // A password of only spaces counts as blank, so the client skips AUTH and sends MAIL
            // FROM next.
            _notifier.SMTPPassword = "   ";
            Assert.StartsWith("MAIL FROM:<monitor@example.org>", CommandAfterGreeting(_notifier));
        }

        [Fact]
        public void AFailedSendIsLoggedAndRethrown()
        {
            _server.Stop();

            // With the server stopped, the connection is refused and the socket error must reach
            // the caller.
            Assert.ThrowsAny<SocketException>(() => _notifier.Notify("alert", null));

            Assert.Contains("General error: ", File.ReadAllText(Path.Combine(_folder, "error.log")));
        }
    }

    public class EmailFormatterTests
    {
        [Fact]
        public void FormatFillsReadingAndLimits()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // Under en-US, 1234.5 becomes "1,234.50" and 10 becomes "10.00", so each value
                // gets two decimals and a group separator. The unknown %xx% is left as it is.
                Assert.Equal("Now 1,234.50 F, limits 10.00 to 90.25 (%xx%)", EmailFormatter.Format("Now %ct% F, limits %lt% to %ht% (%xx%)", 1234.5f, 10, 90.25));
            }
            finally
            {
                // CurrentCulture belongs to the thread, and test threads are reused, so it is
                // restored even when the assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
