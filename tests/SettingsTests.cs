/*
 * Tests how SettingsManager loads and saves the configuration file beside the library. Every test
 * starts and ends with no file. WriteFile writes a file that declares four section types and
 * carries hand-written section elements, for cases a normal Save cannot produce. The cases cover a
 * full round trip, defaults for missing sections, a value that does not parse, encrypted
 * credentials, Snapshot with Rollback and Commit, and PropertyChanged on Serial. Parallel test
 * runs are turned off for the assembly because test classes share this file, ExceptionHandler's
 * static settings and process environment variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelveLix.Common.Tests
{
    /// <summary>
    /// SettingsManager always opens selvelix.exe.config beside SelveLix.Common.dll, here the test
    /// output folder; each test removes it again.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly String _file = Path.Combine(Path.GetDirectoryName(typeof(SettingsManager).Assembly.Location), "selvelix.exe.config");

        public SettingsTests()
        {
            // File.Delete does nothing when the file is missing, so this can run before any file
            // exists.
            File.Delete(_file);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        private void WriteFile(String sections)
        {
            String declarations = "";
            foreach (String name in new[] { "monitorConfiguration", "loggingConfiguration", "emailConfiguration", "onlineConfiguration" })
                declarations += "<section name=\"" + name + "\" type=\"SelveLix.Common." + Char.ToUpper(name[0]) + name.Substring(1) + ", SelveLix.Common\" />";
            File.WriteAllText(_file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" + declarations + "</configSections>" + sections + "</configuration>");
        }

        [Fact]
        public void SaveWritesAllSectionsAndANewManagerReadsThemBack()
        {
            SettingsManager manager = new SettingsManager();
            manager.Monitor.Serial = "SN-42";
            manager.Monitor.Interval = 30;
            manager.Monitor.HighAlarm = 80.5;
            manager.Logging.EnableFileLog = true;
            manager.Email.SmtpServer = "mail.example.org";
            manager.Snmp.RemotePort = 162;
            manager.Shutdown.ShutdownMinutes = 5;
            manager.Online.EnableOnline = true;
            manager.Script.ScriptFile = "run.ps1";
            // Save must write all seven sections, although only some of them were edited.
            manager.Save();

            String text = File.ReadAllText(_file);
            foreach (String section in new[] { "monitorConfiguration", "loggingConfiguration", "emailConfiguration", "snmpConfiguration", "shutdownConfiguration", "onlineConfiguration", "scriptConfiguration" })
                Assert.Contains("<" + section + " ", text);

            SettingsManager reread = new SettingsManager();
            Assert.Equal("SN-42", reread.Monitor.Serial);
            // Interval is unsigned, so the expected value is 30u.
            Assert.Equal(30u, reread.Monitor.Interval);
            Assert.Equal(80.5, reread.Monitor.HighAlarm);
            Assert.True(reread.Logging.EnableFileLog);
            Assert.Equal("mail.example.org", reread.Email.SmtpServer);
            Assert.Equal(162, reread.Snmp.RemotePort);
            Assert.Equal(5, reread.Shutdown.ShutdownMinutes);
            Assert.True(reread.Online.EnableOnline);
            Assert.Equal("run.ps1", reread.Script.ScriptFile);
        }

        [Fact]
        public void MissingSectionsComeWithTheirDefaults()
        {
            // Only the logging section is present; Monitor, Script and the rest must still come
            // back as non-null objects with their defaults.
            WriteFile("<loggingConfiguration enableFileLog=\"true\" />");

            SettingsManager manager = new SettingsManager();

            Assert.True(manager.Logging.EnableFileLog);
            // The defaults are "F" for Units and 0 for Interval.
            Assert.Equal("F", manager.Monitor.Units);
            Assert.Equal(0u, manager.Monitor.Interval);
            Assert.NotNull(manager.Script);
        }

        [Fact]
        public void AValueThatDoesNotParseLeavesThatSectionAndTheLaterOnesNull()
        {
            // "abc" cannot be read as the unsigned Interval, so the monitor section fails to load.
            WriteFile("<monitorConfiguration serial=\"SN-1\" interval=\"abc\" /><loggingConfiguration enableFileLog=\"true\" />");

            SettingsManager manager = new SettingsManager();

            // The failed section and every later one come back null, so reading stops at the first
            // section that fails.
            Assert.Null(manager.Monitor);
            Assert.Null(manager.Logging);
            Assert.Null(manager.Script);
        }

        [Fact]
        public void CredentialsAreEncryptedInTheFileAndReadBackPlain()
        {
            SettingsManager manager = new SettingsManager();
            manager.Email.SmtpUsername = "alice";
            manager.Email.SmtpPassword = "s3cret";
            manager.Online.APIKey = "key-123";
            manager.Save();

            String text = File.ReadAllText(_file);
            // Neither the user name, the password nor the API key may appear as plain text in the
            // saved file.
            Assert.DoesNotContain("alice", text);
            Assert.DoesNotContain("s3cret", text);
            Assert.DoesNotContain("key-123", text);
            // Saving encrypts only the file copy; the value held in memory stays plain.
            Assert.Equal("s3cret", manager.Email.SmtpPassword);

            SettingsManager reread = new SettingsManager();
            Assert.Equal("alice", reread.Email.SmtpUsername);
            Assert.Equal("s3cret", reread.Email.SmtpPassword);
            Assert.Equal("key-123", reread.Online.APIKey);
        }

        [Fact]
        public void ACredentialThatDoesNotDecryptReadsEmpty()
        {
            // The user name and API key are plain values that do not decrypt, so they must read as
            // empty while other fields load normally.
            WriteFile("<emailConfiguration smtpServer=\"mail\" smtpUsername=\"typed-by-hand\" smtpPassword=\"\" /><onlineConfiguration apiKey=\"not base64!\" />");

            SettingsManager manager = new SettingsManager();

            Assert.Equal("mail", manager.Email.SmtpServer);
            Assert.Equal("", manager.Email.SmtpUsername);
            Assert.Equal("", manager.Online.APIKey);
        }

        [Fact]
        public void RollbackRestoresTheSnapshotAndCommitKeepsTheEdits()
        {
            // Mono names a section only when it is read from the file, and the snapshot needs
            // that name, so the section is saved and read back first.
            new SettingsManager().Save();
            // This section comes from a fresh manager that read the saved file, which gives it the
            // name that Snapshot needs.
            EmailConfiguration email = new SettingsManager().Email;
            email.SmtpServer = "old.example.org";
            email.SmtpUsername = "alice";
            email.SmtpPassword = "s3cret";

            email.Snapshot();
            email.SmtpServer = "new.example.org";
            email.SmtpUsername = "bob";
            email.SmtpPassword = "changed";
            // Rollback must also restore the encrypted user name and password, not only plain
            // fields.
            email.Rollback();

            Assert.Equal("old.example.org", email.SmtpServer);
            Assert.Equal("alice", email.SmtpUsername);
            Assert.Equal("s3cret", email.SmtpPassword);

            email.Snapshot();
            email.SmtpServer = "new.example.org";
            email.Commit();
            // Commit discards the snapshot, so this Rollback leaves the new server name in place.
            email.Rollback();

            Assert.Equal("new.example.org", email.SmtpServer);
        }

        [Fact]
        public void SerialRaisesPropertyChangedOnlyWhenItChanges()
        {
            MonitorConfiguration monitor = new SettingsManager().Monitor;
            // Serial is set before subscribing, so the handler only sees the changes made below.
            monitor.Serial = "SN-1";
            List<String> changed = new List<String>();
            monitor.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Assigning the same value must raise nothing.
            monitor.Serial = "SN-1";
            Assert.Empty(changed);

            monitor.Serial = "SN-2";
            Assert.Equal(new[] { "Serial" }, changed);
        }
    }
}
