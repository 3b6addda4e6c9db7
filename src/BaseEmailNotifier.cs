/*
 * Gives notifiers one shared path for sending e-mail: subclasses implement Notify and call Send or
 * SendCommon, which build a mail component from the SMTP properties set on this instance and send
 * one message. Notification templates can be registered in a hashtable keyed by Type, and
 * subclasses read them through Messages. SendCommon picks the recipient list, switches SSL on or
 * off, attaches a file if it exists and adds credentials only when both are non-blank. It then
 * connects and sends, logs any failure through ExceptionHandler and rethrows it, and disconnects
 * in a finally block.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using nsoftware.IPWorksSSL;

namespace SelveLix.Common
{
    public interface INotifier
    {
        void Notify(String type, Object data);
    }

    public abstract class BaseEmailNotifier : INotifier
    {
        /// <summary>
        /// Registered notifications keyed by their Type string; entries are only added through
        /// AddMessage.
        /// </summary>
        private Hashtable _messages;

        public BaseEmailNotifier()
        {
            _messages = new Hashtable();
        }

        #region INotifier Members

        public abstract void Notify(String type, Object data);
        #endregion

        #region Public Attribute Properties

        public String SMTP { get; set; }

        public int Port { get; set; }

        public String SMTPUsername { get; set; }

        public String SMTPPassword { get; set; }

        public String AlertTo { get; set; }

        public String StatusTo { get; set; }

        public String From { get; set; }

        public Boolean IsSecure { get; set; }

        protected Hashtable Messages
        {
            get { return _messages; }
        }

        public void AddMessage(Notification notification)
        {
            // The first notification added for a type is kept; later ones with the same Type are
            // ignored, not replaced, and do not throw the way Hashtable.Add would. A null Type
            // makes ContainsKey throw.
            if (!_messages.ContainsKey(notification.Type))
                _messages.Add(notification.Type, notification);
        }

        protected void Send(String message, String subject)
        {
            // Plain sends have no attachment and no notification, so they always go to AlertTo.
            SendCommon(message, subject, String.Empty, null);
        }

        protected virtual void SendCommon(String message, String subject, String fileAttachment, Notification notification)
        {

            // Only a notification flagged StatusEmail goes to StatusTo; a null notification or any
            // other one goes to AlertTo.
            String sendTo = (notification != null && notification.StatusEmail) ? StatusTo : AlertTo;

            Filemailers mailer = new Filemailers();
            mailer.Subject = subject;
            mailer.SendTo = sendTo;
            mailer.From = this.From;
            mailer.MailPort = Port;
            mailer.MessageText = message;
            // The date header is built from UTC with a fixed +0000 offset and the invariant
            // culture, so the day and month abbreviations stay in English whatever the machine
            // culture is.
            mailer.MessageDate = DateTime.Now.ToUniversalTime().ToString("ddd, d MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture);

            if (IsSecure)
            {
                // The handler only writes rejected certificates to the log; it does not change
                // whether a certificate is accepted.
                mailer.OnSSLServerAuthentication += new Filemailers.OnSSLServerAuthenticationHandler(smtp_OnSSLServerAuthentication);
                mailer.SSLStartMode = FilemailersSSLStartModes.sslAutomatic;
            }
            else
            {
                mailer.SSLStartMode = FilemailersSSLStartModes.sslNone;
            }



            // A missing attachment file is skipped without error and the message is still sent; a
            // null path also fails File.Exists and is skipped.
            if (fileAttachment != String.Empty && File.Exists(fileAttachment))
            {
                mailer.AddAttachment(fileAttachment);
            }

            mailer.MailServer = SMTP;

            // Authentication is set up only when both the username and the password are non-blank.
            // Either value being null throws here, because Trim is called on it.
            if (SMTPUsername.Trim() != String.Empty && SMTPPassword.Trim() != String.Empty)
            {
                mailer.User = SMTPUsername;
                mailer.Password = SMTPPassword;
                mailer.AuthMechanism = FilemailersAuthMechanisms.amUserPassword;
            }

            try
            {
                mailer.Connect();
                mailer.Send();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Write("General error: " + ex.ToString());
                // Rethrowing hands the failure to the caller after it has been logged; the finally
                // block still disconnects.
                throw;
            }
            finally
            {
                mailer.Disconnect();
            }
        }

        /// <summary>
        /// Logs the problems found with a server certificate that was not accepted.
        /// </summary>
        private void smtp_OnSSLServerAuthentication(object sender, FilemailersSSLServerAuthenticationEventArgs e)
        {
            if (!e.Accept)
            {
                String error = "Server provided the following certificate:\r\nSubject: " + e.CertSubject + "\r\nIssuer :" + e.CertIssuer + "\r\nThe following problems have been determined for this certificate: " + e.Status;
                ExceptionHandler.Write(error);
            }
        }
        #endregion
    }
}
