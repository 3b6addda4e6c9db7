/*
 * Carries no data; it is the argument type for device events.
 */
using System;

namespace SelveLix.Common
{
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs()
            : base()
        {
        }

    }
}
