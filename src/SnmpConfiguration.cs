/*
 * Maps the snmpConfiguration attributes onto two independent switches, one for an SNMP server and
 * one for traps, plus a remote server, port and community string.
 */
using System;
using System.Configuration;

namespace SelveLix.Common
{
    public sealed class SnmpConfiguration : SelveLixConfigurationSection
    {
        [ConfigurationProperty("enableSnmpServer", IsRequired = false)]
        public Boolean EnableSnmpServer
        {
            get { return (bool)this["enableSnmpServer"]; }
            set { this["enableSnmpServer"] = value; }
        }

        [ConfigurationProperty("enableSnmpTraps", IsRequired = false)]
        public Boolean EnableSnmpTraps
        {
            get { return (bool)this["enableSnmpTraps"]; }
            set { this["enableSnmpTraps"] = value; }
        }

        [ConfigurationProperty("remoteServer", IsRequired = false)]
        public String RemoteServer
        {
            get { return (String)this["remoteServer"]; }
            set { this["remoteServer"] = value; }
        }

        [ConfigurationProperty("remotePort", IsRequired = false)]
        public int RemotePort
        {
            // No default and no range check are declared, so an absent attribute reads as 0 and
            // values outside 1 to 65535 are accepted.
            get { return (int)this["remotePort"]; }
            set { this["remotePort"] = value; }
        }

        [ConfigurationProperty("remoteCommunity", IsRequired = false)]
        public String RemoteCommunity
        {
            // Unlike the credentials in the email section, the community string is stored in the
            // file as plain text.
            get { return (String)this["remoteCommunity"]; }
            set { this["remoteCommunity"] = value; }
        }

    }
}
