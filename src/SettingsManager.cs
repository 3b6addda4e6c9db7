/*
 * Loads the configuration once at construction and keeps each section object live, so edits made
 * through the properties are what Save writes out. Every known section gets an object: one missing
 * from the file is created with defaults and registered, so it appears in the file after the next
 * save. Load and save errors are logged through ExceptionHandler and swallowed. After a failed
 * load, the configuration and any sections not yet assigned stay null.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.IO;

namespace SelveLix.Common
{
    /// <summary>
    /// Opens selvelix.exe.config beside this assembly and exposes one object per section. Save writes
    /// all sections back.
    /// </summary>
    public class SettingsManager
    {
        private Configuration configuration;

        public SettingsManager()
        {
            LoadSettings();
        }

        public void Save()
        {
            try
            {
                // Full mode writes every property, not only changed ones. This goes through each
                // section's SerializeSection, so the stored credentials are encrypted.
                configuration.Save(ConfigurationSaveMode.Full);
            }
            catch (Exception ex)
            {
                // A failed save is only logged, so the caller cannot tell that it failed.
                ExceptionHandler.Write(ex.ToString());
            }
        }

        private void LoadSettings()
        {
            try
            {
                configuration = GetConfiguration();

                // If any lookup throws, the rest of the try block is skipped and every section
                // after it stays null.
                Monitor = GetSection<MonitorConfiguration>(SectionConstants.MonitorSection, configuration);
                Logging = GetSection<LoggingConfiguration>(SectionConstants.LoggingSection, configuration);
                Email = GetSection<EmailConfiguration>(SectionConstants.EmailSection, configuration);
                Snmp = GetSection<SnmpConfiguration>(SectionConstants.SnmpSection, configuration);
                Shutdown = GetSection<ShutdownConfiguration>(SectionConstants.ShutdownSection, configuration);
                Online = GetSection<OnlineConfiguration>(SectionConstants.OnlineSection, configuration);
                Script = GetSection<ScriptConfiguration>(SectionConstants.ScriptSection, configuration);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Gets a section from the configuration. If the section doesn't exist, creates it and places it in the configuration. 
        /// </summary>
        /// <param name="name">The name of the configuration section as it appears in the configuration file.</param>
        /// <param name="configuration">The configuration to search for.</param>
        private T GetSection<T>(String name, Configuration configuration) where T : ConfigurationSection, new()
        {
            // The cast with as yields null both when the section is absent and when it exists with
            // a different type.
            T section = configuration.GetSection(name) as T;

            if (section == null)
            {
                section = new T();
                // Sections.Add throws if a section with that name is already declared under
                // another type; LoadSettings catches and logs that.
                configuration.Sections.Add(name, section);
            }

            return section;
        }

        /// <summary>
        /// Returns the configuration for the application.
        /// </summary>
        private Configuration GetConfiguration()
        {
            Assembly rootAssembly = Assembly.GetExecutingAssembly();
            String dirpath = Path.GetDirectoryName(rootAssembly.Location);
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = Path.Combine(dirpath, "selvelix.exe.config");
            // ConfigurationUserLevel.None opens the application-level file itself, not a per-user
            // configuration.
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        #region Configuration Objects

        public MonitorConfiguration Monitor
        {
            get;
            set;
        }

        public EmailConfiguration Email
        {
            get;
            set;
        }

        public LoggingConfiguration Logging
        {
            get;
            set;
        }

        public OnlineConfiguration Online
        {
            get;
            set;
        }

        public SnmpConfiguration Snmp
        {
            get;
            set;
        }

        public ShutdownConfiguration Shutdown
        {
            get;
            set;
        }

        public ScriptConfiguration Script
        {
            get;
            set;
        }

        #endregion
    }
}
