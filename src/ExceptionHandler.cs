using System;
using System.IO;
using System.Diagnostics;

namespace SelveLix.Common
{
    /// <summary>
    /// Static error sink. Each error goes to the event log when EventLogWrite is set, and is
    /// appended to error.log when LogDirectory is set.
    /// </summary>
    public class ExceptionHandler
    {
        private const String SEPARATOR = "***************";
        /// <summary>
        /// Number of bytes kept from an oversized old log: 32,000,000, about 30.5 MiB.
        /// </summary>
        private const int MAX_BYTES = 32000000;

        /// <summary>
        /// Empty means no file log. Set it before the first error, or that error reaches only the
        /// event log.
        /// </summary>
        private static string _logDirectory = String.Empty;
        private static bool _writeToEventLog = true;

        public static String LogDirectory
        {
            get { return _logDirectory; }
            set { _logDirectory = value; }
        }

        public static bool EventLogWrite
        {
            get { return _writeToEventLog; }
            set { _writeToEventLog = value; }
        }

        /// <summary>
        /// Writes a error event log and error file for unhandled exceptions.
        /// </summary>
        public static void WriteUnhandled(String error)
        {
            Write(error, Constants.UnhandledExceptionEventID);
        }

        /// <summary>
        /// Writes a error event log and error file for handled exceptions.
        /// </summary>
        public static void Write(String error)
        {
            Write(error, Constants.HandledExceptionEventID);
        }

        private static void Write(String error, Int32 eventid)
        {
            if (EventLogWrite)
                WriteToEventLog(error, eventid);

            // Let's add a nested try catch to make sure we don't cause our own exception
            try
            {
                // A failure writing the file is reported to the event log even when EventLogWrite
                // is false.
                if (LogDirectory != String.Empty)
                    WriteToFile(LogDirectory, error);

            }
            catch (Exception ex)
            {
                WriteToEventLog(ex.ToString(), eventid);
            }
        }

        /// <summary>
        /// Appends the error to error.log, keeping only the last part of the earlier contents once the file has grown large.
        /// </summary>
        private static void WriteToFile(String logDirectory, String error)
        {
            String fileContents = string.Empty;

            string errorfile = Path.Combine(logDirectory, "error.log");

            FileInfo fi = new FileInfo(errorfile);
            // The whole file is read and rewritten on every call, so each write costs time in
            // proportion to the file size, up to the cap.
            if (fi.Exists)
            {
                FileStream fsold = new FileStream(errorfile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (fi.Length >= MAX_BYTES)
                {
                    // Skips the oldest part so that MAX_BYTES remain. For example, a
                    // 32,000,500-byte file is read from offset 500. A length beyond Int32 range
                    // throws here, and the caller sends that to the event log.
                    int position = System.Convert.ToInt32(fi.Length - MAX_BYTES);
                    fsold.Position = position;
                    byte[] buffer = new byte[MAX_BYTES];
                    fsold.Read(buffer, 0, MAX_BYTES);
                    fsold.Dispose();

                    MemoryStream ms = new MemoryStream(buffer);
                    StreamReader sr = new StreamReader(ms);

                    // reading from middle of file probably messed up above, so lets make sure we start from an error...
                    Boolean reachedstart = true;
                    Boolean reading = true;
                    string line;
                    // Drops lines up to the first separator after the first line, so the kept text
                    // starts just past an entry boundary. If no such separator is found, none of
                    // the old content is kept.
                    do
                    {
                        line = sr.ReadLine();

                        if (line.StartsWith(SEPARATOR) && reachedstart != false)
                        {
                            reachedstart = false; // first time we found the start of our last error
                        }
                        else if (line.StartsWith(SEPARATOR) && (!reachedstart))
                        {
                            reading = false; // second time, we stop looking
                        }
                        else
                        {
                            reachedstart = false; // not a error, so don't check
                        }


                    } while (reading && (!sr.EndOfStream));

                    fileContents = sr.ReadToEnd();
                    sr.Dispose();

                }
                else
                {
                    StreamReader sr = new StreamReader(fsold);

                    fileContents = sr.ReadToEnd();
                    sr.Dispose();
                }

            }

            // Create truncates the file, which then holds the kept old text plus this entry. Each
            // entry is a separator line followed by "timestamp, error" in local time.
            FileStream fs = new FileStream(errorfile, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            sw.Write(fileContents);
            sw.WriteLine(SEPARATOR);
            sw.WriteLine(System.DateTime.Now.ToString() + ", " + error);

            sw.Flush();

            sw.Dispose();
        }

        /// <summary>
        /// Failures are swallowed so that logging an error never throws. Writing needs the event
        /// source to exist or the right to create it.
        /// </summary>
        private static void WriteToEventLog(String error, Int32 eventid)
        {
            try
            {
                EventLog el = new EventLog();
                el.Source = Constants.EventLog;
                el.WriteEntry(error, EventLogEntryType.Error, eventid);
                el.Close();
            }
            catch
            {
                // Might be not supported or user may not have permission
            }
        }
    }
}
