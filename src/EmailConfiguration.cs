/*
 * Maps the emailConfiguration attributes onto typed properties for the SMTP connection, sender and
 * recipients, subject prefix and body, status e-mail settings and graph attachment. Only the SMTP
 * username and password are stored encrypted. Serialization encrypts them just long enough to
 * write the XML and then decrypts them in memory, and deserialization decrypts them right after
 * reading, so the in-memory values are plain text.
 */
using System;
using System.Configuration;
using System.Xml;

namespace SelveLix.Common
{
    public sealed class EmailConfiguration : SelveLixConfigurationSection
    {
        [ConfigurationProperty("smtpServer", IsRequired = false)]
        public String SmtpServer
        {
            get { return (String)this["smtpServer"]; }
            set { this["smtpServer"] = value; }
        }

        [ConfigurationProperty("smtpPort", IsRequired = false)]
        public int SmtpPort
        {
            // No DefaultValue is declared, so an absent attribute reads as the type's default: 0
            // here, and false for the Boolean properties.
            get { return (int)this["smtpPort"]; }
            set { this["smtpPort"] = value; }
        }

        [ConfigurationProperty("smtpUsername", IsRequired = false)]
        public String SmtpUsername
        {
            get { return (String)this["smtpUsername"]; }
            set { this["smtpUsername"] = value; }
        }

        [ConfigurationProperty("smtpPassword", IsRequired = false)]
        public String SmtpPassword
        {
            get { return (String)this["smtpPassword"]; }
            set { this["smtpPassword"] = value; }
        }

        [ConfigurationProperty("useSSL", IsRequired = false)]
        public Boolean UseSSL
        {
            get { return (bool)this["useSSL"]; }
            set { this["useSSL"] = value; }
        }

        [ConfigurationProperty("emailFrom", IsRequired = false)]
        public String EmailFrom
        {
            get { return (String)this["emailFrom"]; }
            set { this["emailFrom"] = value; }
        }

        [ConfigurationProperty("emailTo", IsRequired = false)]
        public String EmailTo
        {
            get { return (String)this["emailTo"]; }
            set { this["emailTo"] = value; }
        }

        [ConfigurationProperty("statusEmailTo", IsRequired = false)]
        public String StatusEmailTo
        {
            get { return (String)this["statusEmailTo"]; }
            set { this["statusEmailTo"] = value; }
        }

        [ConfigurationProperty("emailSubject", IsRequired = false)]
        public String EmailSubjectPrefix
        {
            // The property name differs from the attribute it reads, which is emailSubject.
            get { return (String)this["emailSubject"]; }
            set { this["emailSubject"] = value; }
        }

        [ConfigurationProperty("emailBody", IsRequired = false)]
        public String EmailBody
        {
            get { return (String)this["emailBody"]; }
            set { this["emailBody"] = value; }
        }

        [ConfigurationProperty("enableStatusEmail", IsRequired = false)]
        public Boolean EnableStatusEmail
        {
            get { return (Boolean)this["enableStatusEmail"]; }
            set { this["enableStatusEmail"] = value; }
        }

        [ConfigurationProperty("statusInterval", IsRequired = false)]
        public int StatusInterval
        {
            get { return (int)this["statusInterval"]; }
            set { this["statusInterval"] = value; }
        }

        [ConfigurationProperty("attachGraph", IsRequired = false)]
        public Boolean AttachGraph
        {
            get { return (Boolean)this["attachGraph"]; }
            set { this["attachGraph"] = value; }
        }

        protected override string SerializeSection(ConfigurationElement parentElement, String name, ConfigurationSaveMode saveMode)
        {
            // The values are encrypted in place before the base writes the XML, so the file holds
            // the encrypted forms.
            this.SmtpPassword = SecurePassword.EncryptString(this.SmtpPassword);
            this.SmtpUsername = SecurePassword.EncryptString(this.SmtpUsername);
            String result = base.SerializeSection(parentElement, name, saveMode);
            // Decrypting back keeps this section usable in memory after a save. DecryptString
            // returns an empty string on any failure, so a value that cannot be round-tripped
            // comes back empty.
            this.SmtpUsername = SecurePassword.DecryptString(this.SmtpUsername);
            this.SmtpPassword = SecurePassword.DecryptString(this.SmtpPassword);
            return result;
        }

        protected override void DeserializeSection(XmlReader reader)
        {
            // The base fills the properties from the XML first; only then are the stored values
            // replaced with their decrypted forms. A value that was never encrypted, or that fails
            // to decrypt, ends up as an empty string.
            base.DeserializeSection(reader);
            this.SmtpUsername = SecurePassword.DecryptString(this.SmtpUsername);
            this.SmtpPassword = SecurePassword.DecryptString(this.SmtpPassword);
        }

    }
}
