/*
 * Tests two library pieces with caller-side doubles. MonitorBuilder.Construct is run with
 * TestBuilder, which records each Build step and installs a TestMonitor whose Accepts flags decide
 * which optional steps run. PowerShell.IsInstalled is tested against a Mono file-backed registry
 * that MONO_REGISTRY_PATH places in a temporary folder. The test creates the version-one key and
 * changes its Install value between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace SelveLix.Common.Tests
{
    /// <summary>
    /// The caller's part: a monitor that only reports its Accepts flags, and a builder that records
    /// what it was asked to build.
    /// </summary>
    public class TestMonitor : IMonitor
    {
        public void Start() { }
        public void Stop() { }
        public Boolean AcceptsEventViewer { get; set; }
        public Boolean AcceptsLogs { get; set; }
        public Boolean AcceptsNotifications { get; set; }
        public Boolean AcceptsAdditionalServices { get; set; }
        /// <summary>
        /// The empty add and remove accessors discard subscriptions, so a builder may wire these
        /// events without effect.
        /// </summary>
        public event DeviceEventHandler Read { add { } remove { } }
        public event DeviceEventHandler Notify { add { } remove { } }
    }

    public class TestBuilder : MonitorBuilder
    {
        private readonly TestMonitor _parts;
        public readonly List<String> Built = new List<String>();

        public TestBuilder(TestMonitor parts)
        {
            _parts = parts;
        }

        /// <summary>
        /// Assigning _monitor is what Construct hands back, which the Same assertion below checks.
        /// </summary>
        protected override void BuildMonitor() { Built.Add("Monitor"); _monitor = _parts; }
        protected override void BuildEventLogger() { Built.Add("EventLogger"); }
        protected override void BuildLogs() { Built.Add("Logs"); }
        protected override void BuildAdditionalServices() { Built.Add("AdditionalServices"); }
        protected override void BuildNotificationServices() { Built.Add("NotificationServices"); }
    }

    public class MonitorBuilderTests
    {
        /// <summary>
        /// Each Accepts flag switches one step: EventViewer to EventLogger, Logs to Logs,
        /// Notifications to NotificationServices and Additional to AdditionalServices. Monitor is
        /// built first in both cases.
        /// </summary>
        [Theory]
        [InlineData(true, false, true, false, "Monitor EventLogger NotificationServices")]
        [InlineData(false, true, false, true, "Monitor Logs AdditionalServices")]
        public void ConstructBuildsTheAcceptedPartsInOrder(bool eventViewer, bool logs, bool notifications, bool additional, String expected)
        {
            TestMonitor monitor = new TestMonitor { AcceptsEventViewer = eventViewer, AcceptsLogs = logs, AcceptsNotifications = notifications, AcceptsAdditionalServices = additional };
            TestBuilder builder = new TestBuilder(monitor);

            Assert.Same(monitor, builder.Construct());
            Assert.Equal(expected, String.Join(" ", builder.Built));
        }
    }

    /// <summary>
    /// Mono keeps HKLM in files under MONO_REGISTRY_PATH, read once per process.
    /// </summary>
    public class PowerShellTests : IDisposable
    {
        private readonly String _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public PowerShellTests()
        {
            // Mono reads this path only once per process, so it must be set before the first
            // registry access.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _folder);
        }

        public void Dispose()
        {
            // Passing false for the missing-key check lets Dispose succeed when a test fails
            // before creating the key.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\PowerShell", false);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", null);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void IsInstalledReadsTheInstallValueOfTheVersionOneKey()
        {
            // Without the key, the result is false.
            Assert.False(PowerShell.IsInstalled());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\PowerShell\1"))
                key.SetValue("Install", 1, RegistryValueKind.DWord);
            Assert.True(PowerShell.IsInstalled());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\PowerShell\1"))
                key.SetValue("Install", 0, RegistryValueKind.DWord);
            // An Install value of 0 reads as not installed, so the value is checked and not just
            // the key's presence.
            Assert.False(PowerShell.IsInstalled());
        }
    }
}
