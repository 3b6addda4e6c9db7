/*
 * Takes one temperature reading from the command line and e-mails either the alert or the status
 * message, depending on where the reading falls against the monitor's alarm limits. The logging
 * settings are applied to ExceptionHandler first, then the reading is classified. EmailNotifier
 * copies the SMTP settings and recipients from the e-mail section and registers both templates.
 * Its Notify looks up a template by type, fills it through EmailFormatter with the reading and the
 * same limits, and passes the result to SendCommon. The exit code is 2 for bad usage, 1 for a
 * failed send and 0 otherwise.
 */
using System;
using System.Globalization;
using SelveLix.Common;

namespace SelveLix.Example
{
    /// <summary>
    /// The caller's notifier: the alert and status templates come from the e-mail section, and
    /// Notify fills the template of a type with the reading and the alarms before sending it.
    /// </summary>
    public class EmailNotifier : BaseEmailNotifier
    {
        public EmailNotifier(EmailConfiguration email)
        {
            SMTP = email.SmtpServer;
            Port = email.SmtpPort;
            SMTPUsername = email.SmtpUsername;
            SMTPPassword = email.SmtpPassword;
            From = email.EmailFrom;
            AlertTo = email.EmailTo;
            StatusTo = email.StatusEmailTo;
            IsSecure = email.UseSSL;
            // Both templates share EmailBody and differ only in the subject suffix and the final
            // flag, which is false for the alert and true for the status message.
            AddMessage(new Notification("alert", email.EmailSubjectPrefix + " alert", email.EmailBody, false));
            AddMessage(new Notification("status", email.EmailSubjectPrefix + " status", email.EmailBody, true));
        }

        public override void Notify(String type, Object data)
        {
            Notification notification = (Notification)Messages[type];
            MonitorConfiguration monitor = SettingsWrapper.Monitor;
            // data is unboxed straight to Single, so only a boxed float works here; a boxed double
            // such as 21.5 would throw InvalidCastException. Main always passes a Single.
            String message = EmailFormatter.Format(notification.Message, (Single)data, monitor.LowAlarm, monitor.HighAlarm);
            // No attachment path is passed, so only the filled text and the template's subject go
            // to SendCommon.
            SendCommon(message, notification.Subject, String.Empty, notification);
        }
    }

    /// <summary>
    /// Takes one temperature reading: outside the alarms it sends the alert, inside them the status
    /// message when status e-mail is enabled.
    /// </summary>
    public static class Program
    {
        public static int Main(String[] args)
        {
            Single reading;
            // InvariantCulture makes "21.5" parse the same under every locale. NumberStyles.Float
            // accepts a sign and an exponent but no group separators, so "1,234" fails and exits
            // with 2.
            if (args.Length != 1 || !Single.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
            {
                Console.WriteLine("Usage: SelveLix.Example <temperature reading>");
                return 2;
            }

            LoggingConfiguration logging = SettingsWrapper.Logging;
            // The log directory is changed only when file logging is on; otherwise
            // ExceptionHandler keeps its current directory. The event-log switch below is always
            // copied.
            if (logging.EnableFileLog)
                ExceptionHandler.LogDirectory = logging.LogDirectory;
            ExceptionHandler.EventLogWrite = logging.EnableEventLog;

            EmailConfiguration email = SettingsWrapper.Email;
            MonitorConfiguration monitor = SettingsWrapper.Monitor;
            String type;
            String sendTo;
            // The comparisons are strict, so a reading exactly on a limit counts as inside: with
            // HighAlarm 90, a reading of 90 takes the status branch.
            if (reading < monitor.LowAlarm || reading > monitor.HighAlarm)
            {
                type = "alert";
                sendTo = email.EmailTo;
            }
            else if (email.EnableStatusEmail)
            {
                type = "status";
                sendTo = email.StatusEmailTo;
            }
            else
            {
                Console.WriteLine("The reading is within the alarms and status e-mail is off: nothing sent.");
                return 0;
            }

            try
            {
                // sendTo only feeds the console text; the notifier picks the actual recipient
                // itself.
                new EmailNotifier(email).Notify(type, reading);
                Console.WriteLine("Sent the {0} message to {1}.", type, sendTo);
                return 0;
            }
            catch (Exception)
            {
                Console.WriteLine("Sending the {0} message to {1} failed; the library has logged the error.", type, sendTo);
                return 1;
            }
        }
    }
}
