/*
 * Maps the loggingConfiguration attributes onto a log directory and on/off switches for file,
 * graph, XML, raw and event-log output.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace SelveLix.Common
{
    public sealed class LoggingConfiguration : SelveLixConfigurationSection
    {
        [ConfigurationProperty("logDirectory", IsRequired = false)]
        public String LogDirectory
        {
            get
            {
                // An empty or missing directory falls back to the folder that holds the executing
                // assembly, so callers never get an empty path. The fallback is computed on each
                // read and is not written back to the configuration.
                String directory = (String)this["logDirectory"];

                // Checking to see if there is no value, then default to the executing assembly's location
                if (String.IsNullOrEmpty(directory))
                    directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                return directory;
            }

            // Storing an empty value brings the fallback back on the next read.
            set { this["logDirectory"] = value; }
        }

        [ConfigurationProperty("enableFileLog", IsRequired = false)]
        public Boolean EnableFileLog
        {
            // These switches declare no default, so an absent attribute reads as false.
            get { return (Boolean)this["enableFileLog"]; }
            set { this["enableFileLog"] = value; }
        }

        [ConfigurationProperty("enableGraphLog", IsRequired = false)]
        public Boolean EnableGraphLog
        {
            get { return (Boolean)this["enableGraphLog"]; }
            set { this["enableGraphLog"] = value; }
        }

        [ConfigurationProperty("enableXmlLog", IsRequired = false)]
        public Boolean EnableXmlLog
        {
            get { return (Boolean)this["enableXmlLog"]; }
            set { this["enableXmlLog"] = value; }
        }

        [ConfigurationProperty("enableRawLog", IsRequired = false)]
        public Boolean EnableRawLog
        {
            get { return (Boolean)this["enableRawLog"]; }
            set { this["enableRawLog"] = value; }
        }

        [ConfigurationProperty("enableEventLog", IsRequired = false)]
        public Boolean EnableEventLog
        {
            get { return (Boolean)this["enableEventLog"]; }
            set { this["enableEventLog"] = value; }
        }
    }
}
