/*
 * Assembles a monitor in a fixed order. A subclass first creates _monitor, and then only the
 * services its capability flags accept are built: event logger, then logs, then notifications,
 * then additional services.
 */
namespace SelveLix.Common
{
    public abstract class MonitorBuilder
    {
        protected IMonitor _monitor;

        protected abstract void BuildMonitor();
        protected abstract void BuildEventLogger();
        protected abstract void BuildLogs();
        protected abstract void BuildAdditionalServices();
        protected abstract void BuildNotificationServices();

        public IMonitor Construct()
        {
            // BuildMonitor must assign _monitor; otherwise the flag checks below throw a
            // NullReferenceException.
            BuildMonitor();
            if (_monitor.AcceptsEventViewer)
                BuildEventLogger();
            if (_monitor.AcceptsLogs)
                BuildLogs();
            if (_monitor.AcceptsNotifications)
                BuildNotificationServices();
            if (_monitor.AcceptsAdditionalServices)
                BuildAdditionalServices();
            return _monitor;
        }
    }
}
