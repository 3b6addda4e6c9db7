/*
 * Maps the scriptConfiguration attributes onto an enable switch and a script file path. Neither
 * value is checked here, so an enabled section may still carry an empty path.
 */
using System;
using System.Configuration;

namespace SelveLix.Common
{
    public sealed class ScriptConfiguration : SelveLixConfigurationSection
    {

        [ConfigurationProperty("enableScript", IsRequired = false)]
        public Boolean EnableScript
        {
            get { return (bool)this["enableScript"]; }
            set { this["enableScript"] = value; }
        }

        [ConfigurationProperty("scriptFile", IsRequired = false)]
        public String ScriptFile
        {
            get { return (String)this["scriptFile"]; }
            set { this["scriptFile"] = value; }
        }
    }
}
