/*
 * Defines the device event delegate and the monitor contract: Start and Stop control a monitor,
 * four flags tell a builder which services to attach, and subscribers receive the Read and Notify
 * events.
 */
using System;

namespace SelveLix.Common
{
    public delegate void DeviceEventHandler(Object sender, DeviceEventArgs ea);

    public interface IMonitor
    {
        void Start();
        void Stop();
        Boolean AcceptsEventViewer
        {
            get;
        }

        Boolean AcceptsLogs
        {
            get;
        }

        Boolean AcceptsNotifications
        {
            get;
        }

        Boolean AcceptsAdditionalServices
        {
            get;
        }

        event DeviceEventHandler Read;
        event DeviceEventHandler Notify;
    }
}
