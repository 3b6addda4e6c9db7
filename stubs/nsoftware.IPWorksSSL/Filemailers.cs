// Stand-in for the commercial nsoftware.IPWorksSSL mail component, which no registry here serves.
// It holds only the members that SelveLix.Common calls and hands the SMTP work on to MailKit.
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Utils;

namespace nsoftware.IPWorksSSL
{
    public enum FilemailersSSLStartModes
    {
        sslAutomatic,
        sslNone
    }

    public enum FilemailersAuthMechanisms
    {
        amUserPassword
    }

    /// <summary>
    /// Raised during the TLS handshake. Accept starts as the result of the certificate's validation;
    /// the handshake goes on only when it is true after the handlers ran.
    /// </summary>
    public class FilemailersSSLServerAuthenticationEventArgs : EventArgs
    {
        public Boolean Accept { get; set; }
        public String CertSubject { get; set; }
        public String CertIssuer { get; set; }
        public String Status { get; set; }
    }

    /// <summary>
    /// Sends one message per Connect, Send and Disconnect over SMTP.
    /// </summary>
    public class Filemailers
    {
        public delegate void OnSSLServerAuthenticationHandler(object sender, FilemailersSSLServerAuthenticationEventArgs e);

        public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;

        private readonly List<String> _attachments = new List<String>();
        private FilemailersAuthMechanisms? _authMechanism;
        private SmtpClient _client;

        public String Subject { get; set; }
        public String SendTo { get; set; }
        public String From { get; set; }
        public int MailPort { get; set; }
        public String MessageText { get; set; }
        public String MessageDate { get; set; }
        public String MailServer { get; set; }
        public String User { get; set; }
        public String Password { get; set; }
        public FilemailersSSLStartModes SSLStartMode { get; set; }

        /// <summary>
        /// The login runs only when this was set to amUserPassword.
        /// </summary>
        public FilemailersAuthMechanisms AuthMechanism
        {
            get { return _authMechanism.GetValueOrDefault(); }
            set { _authMechanism = value; }
        }

        public void AddAttachment(String file)
        {
            _attachments.Add(file);
        }

        /// <summary>
        /// Opens the session: TLS as the port and server call for with sslAutomatic, clear text with
        /// sslNone, then the login when one was asked for.
        /// </summary>
        public void Connect()
        {
            _client = new SmtpClient();
            _client.ServerCertificateValidationCallback = ValidateCertificate;
            SecureSocketOptions options = SSLStartMode == FilemailersSSLStartModes.sslAutomatic ? SecureSocketOptions.Auto : SecureSocketOptions.None;
            _client.Connect(MailServer, MailPort, options);
            if (_authMechanism == FilemailersAuthMechanisms.amUserPassword)
                _client.Authenticate(User, Password);
        }

        public void Send()
        {
            MimeMessage message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(From));
            message.To.AddRange(InternetAddressList.Parse(SendTo));
            message.Subject = Subject;
            if (!String.IsNullOrEmpty(MessageDate))
                message.Headers.Replace(HeaderId.Date, MessageDate);

            BodyBuilder body = new BodyBuilder();
            body.TextBody = MessageText;
            // Each attachment carries a Content-ID, which some receivers need to list the parts.
            foreach (String file in _attachments)
                body.Attachments.Add(file).ContentId = MimeUtils.GenerateMessageId();
            message.Body = body.ToMessageBody();

            _client.Send(message);
        }

        /// <summary>
        /// Ends the session. Safe after a failed or missing Connect.
        /// </summary>
        public void Disconnect()
        {
            if (_client == null)
                return;
            if (_client.IsConnected)
                _client.Disconnect(true);
            _client.Dispose();
            _client = null;
        }

        private bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            FilemailersSSLServerAuthenticationEventArgs e = new FilemailersSSLServerAuthenticationEventArgs();
            e.Accept = errors == SslPolicyErrors.None;
            e.CertSubject = certificate.Subject;
            e.CertIssuer = certificate.Issuer;
            e.Status = errors.ToString();
            OnSSLServerAuthenticationHandler handler = OnSSLServerAuthentication;
            if (handler != null)
                handler(this, e);
            return e.Accept;
        }
    }
}
