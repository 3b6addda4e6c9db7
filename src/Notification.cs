/*
 * Immutable record of one notification: a Type used as its lookup key, a subject, a message body,
 * and a flag that sends it to the status recipients instead of the alert recipients.
 */
using System;

namespace SelveLix.Common
{
    public class Notification
    {
        public readonly String Subject;
        public readonly String Message;
        public readonly String Type;
        public readonly Boolean StatusEmail;

        public Notification(String type, String subject, String message, Boolean statusEmail)
        {
            this.Type = type;
            this.Subject = subject;
            this.Message = message;
            this.StatusEmail = statusEmail;
        }
    }
}
