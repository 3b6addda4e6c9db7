namespace SelveLix.Common
{
    /// <summary>
    /// Static wrapper class that provides access to all of the sections and values in the 
    /// configuration file.
    /// </summary>
    public static class SettingsWrapper
    {
        /// <summary>
        /// The management class that contains the logic for loading and saving settings files.
        /// </summary>
        static SettingsManager _manager = new SettingsManager();

        /// <summary>
        /// Every section comes from one SettingsManager created before this class is first used, so
        /// all callers share the same section objects and edits. A section not reached before a
        /// load error returns null.
        /// </summary>
        public static MonitorConfiguration Monitor
        {
            get
            {
                return _manager.Monitor;
            }
        }

        public static EmailConfiguration Email
        {
            get
            {
                return _manager.Email;
            }
        }

        public static LoggingConfiguration Logging
        {
            get
            {
                return _manager.Logging;
            }
        }

        public static OnlineConfiguration Online
        {
            get
            {
                return _manager.Online;
            }
        }

        public static SnmpConfiguration Snmp
        {
            get
            {
                return _manager.Snmp;
            }
        }

        public static ShutdownConfiguration Shutdown
        {
            get
            {
                return _manager.Shutdown;
            }
        }

        public static ScriptConfiguration Script
        {
            get
            {
                return _manager.Script;
            }
        }
    }
}
