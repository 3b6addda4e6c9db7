/*
 * Maps the shutdownConfiguration attributes onto an enable switch and a number of minutes. There
 * is no range check, so zero or negative minutes pass through unchanged.
 */
using System;
using System.Configuration;

namespace SelveLix.Common
{
    public sealed class ShutdownConfiguration : SelveLixConfigurationSection
    {
        [ConfigurationProperty("enableShutdown", IsRequired = false)]
        public Boolean EnableShutdown
        {
            get { return (bool)this["enableShutdown"]; }
            set { this["enableShutdown"] = value; }
        }

        [ConfigurationProperty("shutdownMinutes", IsRequired = false)]
        public int ShutdownMinutes
        {
            get { return (int)this["shutdownMinutes"]; }
            set { this["shutdownMinutes"] = value; }
        }
    }
}
