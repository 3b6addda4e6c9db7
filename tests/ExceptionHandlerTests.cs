/*
 * Checks how ExceptionHandler writes to its text log and the event log. Each test points the file
 * log at a fresh temporary folder and uses MONO_EVENTLOG_TYPE to make Mono keep the event log as
 * files in an "events" subfolder. Entries can then be read back through EventLog, and whether that
 * folder exists shows whether any event was written. Dispose clears the variable and the static
 * directory before deleting the folder. The cases cover entry layout and event IDs, the
 * EventLogWrite switch with a failing file write, and trimming an oversized log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SelveLix.Common.Tests
{
    /// <summary>
    /// Points the file log and Mono's file-based event log at a temporary folder for each test.
    /// </summary>
    public class ExceptionHandlerTests : IDisposable
    {
        private const String Separator = "***************";
        private readonly String _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public ExceptionHandlerTests()
        {
            // Set before anything touches the event log; "local:" followed by a path is Mono's
            // form for a file-backed store.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(_folder, "events"));
            ExceptionHandler.LogDirectory = _folder;
            ExceptionHandler.EventLogWrite = true;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            ExceptionHandler.LogDirectory = String.Empty;
            Directory.Delete(_folder, true);
        }

        private String ErrorLog
        {
            get { return File.ReadAllText(Path.Combine(_folder, "error.log")); }
        }

        [Fact]
        public void WriteAppendsToErrorLogAndWritesHandledAndUnhandledEvents()
        {
            ExceptionHandler.Write("first failure");
            ExceptionHandler.WriteUnhandled("second failure");

            // Each Write adds two lines, a separator and then "timestamp, message", so two writes
            // give four non-empty lines.
            String[] lines = ErrorLog.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, lines.Length);
            Assert.Equal(Separator, lines[0]);
            // Stripping the message suffix must leave a parsable timestamp, which fixes the order
            // as time first, then message.
            Assert.True(DateTime.TryParse(lines[1].Replace(", first failure", ""), out DateTime stamp), lines[1]);
            Assert.Equal(Separator, lines[2]);
            Assert.EndsWith(", second failure", lines[3]);

            // Entries come back in write order, with the handled event first and the unhandled one
            // second.
            EventLogEntry[] entries = new EventLog("Application").Entries.Cast<EventLogEntry>().ToArray();
            Assert.Equal(2, entries.Length);
            Assert.Equal(Constants.EventLog, entries[0].Source);
            Assert.Equal(EventLogEntryType.Error, entries[0].EntryType);
            Assert.Equal(Constants.HandledExceptionEventID, entries[0].InstanceId);
            Assert.Equal("first failure", entries[0].Message);
            Assert.Equal(Constants.UnhandledExceptionEventID, entries[1].InstanceId);
        }

        [Fact]
        public void WithEventLogWriteOffOnlyAFailingFileWriteReachesTheEventLog()
        {
            ExceptionHandler.EventLogWrite = false;

            ExceptionHandler.Write("quiet failure");
            Assert.Contains(", quiet failure", ErrorLog);
            // No events folder means nothing reached the event log while EventLogWrite was off.
            Assert.False(Directory.Exists(Path.Combine(_folder, "events")));

            // A directory that does not exist makes the file write fail. The failure is then
            // reported in the event log even though EventLogWrite is off.
            ExceptionHandler.LogDirectory = Path.Combine(_folder, "missing");
            ExceptionHandler.Write("unwritable failure");
            EventLogEntry entry = Assert.Single(new EventLog("Application").Entries.Cast<EventLogEntry>());
            Assert.Contains("DirectoryNotFoundException", entry.Message);
        }

        [Fact]
        public void AnOversizedLogKeepsOnlyItsLastPartFromTheFirstEntryBoundary()
        {
            // The cut falls 100 bytes in, inside the dropped entry; the kept text begins after the
            // next separator line.
            String head = Separator + "\r\n1/1/2020 00:00:00, dropped " + new String('x', 200) + "\r\n" + Separator + "\r\n";
            String kept = "1/2/2020 00:00:00, kept ";
            // The sizes make the file exactly 32,000,100 characters, all ASCII, so characters
            // equal bytes. The head is 263 characters and kept is 24, leaving 31,999,811 'z's
            // before the final CRLF, which is the 2 subtracted.
            String tail = new String('z', 32000100 - head.Length - kept.Length - 2) + "\r\n";
            File.WriteAllText(Path.Combine(_folder, "error.log"), head + kept + tail);

            ExceptionHandler.Write("newest failure");

            String log = ErrorLog;
            // The kept log must begin exactly at the entry after the separator line, with no
            // partial dropped text.
            Assert.StartsWith(kept, log);
            Assert.DoesNotContain("dropped", log);
            String[] lines = log.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Splitting with None leaves an empty last element after the final newline. The newest
            // entry is therefore second from last, with its separator before it.
            Assert.Equal(Separator, lines[lines.Length - 3]);
            Assert.EndsWith(", newest failure", lines[lines.Length - 2]);
        }
    }
}
