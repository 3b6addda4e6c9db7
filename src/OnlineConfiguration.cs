/*
 * Maps the onlineConfiguration attributes onto an enable switch and an API key. The key is
 * encrypted only while the XML is written and is decrypted straight after reading, so the
 * in-memory value stays plain text.
 */
using System;
using System.Configuration;
using System.Xml;

namespace SelveLix.Common
{
    public sealed class OnlineConfiguration : SelveLixConfigurationSection
    {
        [ConfigurationProperty("enableOnline", IsRequired = false)]
        public Boolean EnableOnline
        {
            get { return (bool)this["enableOnline"]; }
            set { this["enableOnline"] = value; }
        }

        [ConfigurationProperty("apiKey", IsRequired = false)]
        public String APIKey
        {
            get { return (String)this["apiKey"]; }
            set { this["apiKey"] = value; }
        }

        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {           
            // The value is encrypted before the base writes it and decrypted again afterwards, so
            // this object stays usable after a save.
            this.APIKey = SecurePassword.EncryptString(this.APIKey);
            String result = base.SerializeSection(parentElement, name, saveMode);
            this.APIKey = SecurePassword.DecryptString(this.APIKey);
            return result;
        }

        protected override void DeserializeSection(XmlReader reader)
        {
            base.DeserializeSection(reader);
            // A key that was never encrypted, or that fails to decrypt, becomes an empty string
            // here.
            this.APIKey = SecurePassword.DecryptString(this.APIKey);
        }
    }
}
