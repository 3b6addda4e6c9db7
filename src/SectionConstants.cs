/*
 * Element names of the configuration sections. SettingsManager looks each one up or creates it, so
 * renaming one leaves the file's existing content under the old name and adds a fresh default
 * section.
 */
namespace SelveLix.Common
{
    public class SectionConstants
    {
        #region Section Constants

        public const string MonitorSection = "monitorConfiguration";
        public const string EmailSection = "emailConfiguration";
        public const string ShutdownSection = "shutdownConfiguration";
        public const string SnmpSection = "snmpConfiguration";
        public const string OnlineSection = "onlineConfiguration";
        public const string LoggingSection = "loggingConfiguration";
        public const string ScriptSection = "scriptConfiguration";
        #endregion
    }
}
