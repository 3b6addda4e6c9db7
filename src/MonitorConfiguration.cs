/*
 * Maps the monitorConfiguration attributes onto typed settings: a required serial, the reading
 * interval, units defaulting to "F", high and low alarm thresholds, a continuous-alert switch with
 * its frequency, and a temperature offset.
 */
using System;
using System.Configuration;
using System.ComponentModel;

namespace SelveLix.Common
{
    public sealed class MonitorConfiguration : SelveLixConfigurationSection
    {
        /// <summary>
        /// Because the serial is required, the section fails to load when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("serial", IsRequired = true)]
        public String Serial
        {
            get { return (String)this["serial"]; }
            set
            {
                // Only the serial raises PropertyChanged, and only when the new value differs, so
                // assigning the same serial does not notify listeners.
                if ((String)this["serial"] != value)
                {
                    this["serial"] = value;
                    base.NotifyPropertyChanged("Serial");
                }
            }
        }

        [ConfigurationProperty("interval", IsRequired = false)]
        public UInt32 Interval
        {
            // The value is unsigned, so a negative interval cannot be stored.
            get { return (UInt32)this["interval"]; }
            set { this["interval"] = value; }
        }

        [ConfigurationProperty("units", IsRequired = false, DefaultValue = "F")]
        public String Units
        {
            get { return (String)this["units"]; }
            set { this["units"] = value; }
        }

        [ConfigurationProperty("highAlarm", IsRequired = false)]
        public double HighAlarm
        {
            get { return (double)this["highAlarm"]; }
            set { this["highAlarm"] = value; }
        }

        [ConfigurationProperty("lowAlarm", IsRequired = false)]
        public double LowAlarm
        {
            get { return (double)this["lowAlarm"]; }
            set { this["lowAlarm"] = value; }
        }

        [ConfigurationProperty("enableContinuousAlerts", IsRequired = false)]
        public Boolean EnableContinuousAlerts
        {
            get { return (Boolean)this["enableContinuousAlerts"]; }
            set { this["enableContinuousAlerts"] = value; }
        }

        [ConfigurationProperty("alertFrequency", IsRequired = false)]
        public int AlertFrequency
        {
            get { return (int)this["alertFrequency"]; }
            set { this["alertFrequency"] = value; }
        }

        [ConfigurationProperty("temperatureOffset", IsRequired = false)]
        public decimal TemperatureOffset
        {
            // Held as decimal, unlike the double alarm thresholds.
            get { return (decimal)this["temperatureOffset"]; }
            set { this["temperatureOffset"] = value; }
        }
    }
}
