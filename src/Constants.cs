using System;

namespace SelveLix.Common
{
    /// <summary>
    /// Class to contain numeric and string constants
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Separate event IDs let unhandled and handled errors be told apart in the event log.
        /// </summary>
        public const Int32 UnhandledExceptionEventID = 9999;

        public const Int32 HandledExceptionEventID = 9998;

        /// <summary>
        /// Event ID written to the event-viewer log when the service starts
        /// </summary>
        public const Int32 ServiceStartEventID = 100;

        /// <summary>
        /// Event ID written to the event-viewer log when the service stops
        /// </summary>
        public const Int32 ServiceStopEventID = 200;

        public const String ServiceName = "Bralazo Monitoring Service";

        /// <summary>
        /// Event source name used by ExceptionHandler. If the source cannot be used, event log
        /// writes fail silently.
        /// </summary>
        public const string EventLog = "Bralazo";

        public const int CurProductID = 1;

        public const string CurProductName = "Bralazo 4.3 Standard";

        public const int CurMajorVersion = 4; // product upgrade

        public const int CurMinorVersion = 3; // subrelease

        public const int CurIncrementalVersion = 0; // significant release

        public const string CurEncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        public const string CurPersistanceKey = "PERSISTENCE_KEY_PLACEHOLDER";

    }
}
