/*
 * Acts as the host to test the plugin entry point. Each test installs a recording host log and a
 * fake operation service, then creates and disposes EntryPoint and checks the host log entries in
 * order. Serilog lines from Main and the plugin context reach that recording log, so they appear
 * among the expected entries. Other tests check that a failing host call is logged and the plugin
 * still stops. They also check that Sentry gets warnings as events and information only as
 * breadcrumbs, and that IikoSink writes each Serilog level to the host log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Serilog;
using Serilog.Events;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// One class, as the host context and Serilog are static; the test plays the host.
    /// </summary>
    public class EntryPointTests
    {
        /// <summary>
        /// The exact Warn text expected after a normal start; the failing-host test checks that it
        /// never appears.
        /// </summary>
        private const string StartMessage = "Start project:\"iiko-ixtano\", version:\"0.5.48\", env:\"dev\"";
        private readonly RecordingLog _log = new RecordingLog();

        public EntryPointTests()
        {
            // xUnit builds a new instance for each test, so each test starts with an empty
            // recording log and a non-throwing host.
            PluginContext.Log = _log;
            PluginContext.Operations = new Operations(false);
        }

        [Fact]
        public void StartLogsStartMessageAsWarning()
        {
            using var plugin = new EntryPoint();

            // Assert.Equal compares the sequences element by element, so these three entries must
            // appear in this order with nothing before, between or after them.
            Assert.Equal(new[]
            {
                new Entry("Info", "Plugin context initialized."),
                new Entry("Info", "Main started."),
                new Entry("Warn", StartMessage)
            }, _log.Entries);
        }

        [Fact]
        public void DisposeStopsMainClosesSentryAndEndsWithPluginStopped()
        {
            new EntryPoint().Dispose();

            // Skip(3) drops the three start entries checked by the previous test, leaving only the
            // two stop lines.
            Assert.Equal(new[] { new Entry("Info", "Main stopped."), new Entry("Info", "Plugin stopped.") },
                _log.Entries.Skip(3));
            Assert.False(SentrySdk.IsEnabled);
        }

        [Fact]
        public void HostCallThatThrowsIsLoggedAndDisposeStillStops()
        {
            // This must be set before EntryPoint is built, so that GetHostTerminal throws "No
            // terminal" during start.
            PluginContext.Operations = new Operations(true);

            var plugin = new EntryPoint();
            // Exactly one entry is expected: the error carrying the thrown exception.
            var error = Assert.Single(_log.Entries);
            Assert.Equal("Error", error.Level);
            Assert.Equal("No terminal", error.Exception.Message);

            plugin.Dispose();
            // After the failed start there is no start message, yet Dispose still writes "Plugin
            // stopped." last.
            Assert.DoesNotContain(_log.Entries, entry => entry.Message == StartMessage);
            Assert.Equal(new Entry("Info", "Plugin stopped."), _log.Entries.Last());
        }

        [Fact]
        public void WarningBecomesSentryEventAndInformationOnlyBreadcrumb()
        {
            using var plugin = new EntryPoint();
            var events = new List<SentryEvent>();
            // The processor records every event Sentry captures, along with the breadcrumbs
            // attached to it.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
            {
                events.Add(sentryEvent);
                return sentryEvent;
            }));

            Log.Information("Only a breadcrumb");
            Log.Warning("An event");

            var captured = Assert.Single(events);
            Assert.Equal("An event", captured.Message.Message);
            Assert.Equal(SentryLevel.Warning, captured.Level);
            // The tag value comes from the fake terminal's name.
            Assert.Equal("Till 1", captured.Tags["TerminalName"]);
            Assert.Contains(captured.Breadcrumbs, breadcrumb => breadcrumb.Message == "Only a breadcrumb");
        }

        [Theory]
        [InlineData(LogEventLevel.Information, false, "Info")]
        [InlineData(LogEventLevel.Debug, false, "Warn")]
        [InlineData(LogEventLevel.Error, false, "Error")]
        [InlineData(LogEventLevel.Error, true, "Error")]
        [InlineData(LogEventLevel.Fatal, true, "Error")]
        public void SinkWritesEachLevelToHostLog(LogEventLevel level, bool withException, string expected)
        {
            var exception = withException ? new InvalidOperationException() : null;
            // Builds the sink directly, without EntryPoint; the Verbose minimum lets every level
            // through, and disposing the logger finishes writing before the assertion.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose()
                .WriteTo.IikoSink(new NumberFormatInfo { NumberDecimalSeparator = "," }).CreateLogger())
            {
                // With the "," separator, 1.5 renders as "Value 1,5".
                logger.Write(level, exception, "Value {Value}", 1.5);
            }

            Assert.Equal(new Entry(expected, "Value 1,5", exception), Assert.Single(_log.Entries));
        }

        public record Entry(string Level, string Message, Exception Exception = null);

        private class RecordingLog : ILog
        {
            public List<Entry> Entries { get; } = new List<Entry>();
            public void Info(string message) => Entries.Add(new Entry("Info", message));
            public void Warn(string message) => Entries.Add(new Entry("Warn", message));
            public void Error(string message) => Entries.Add(new Entry("Error", message));
            public void Error(string message, Exception exception) => Entries.Add(new Entry("Error", message, exception));
        }

        private record Terminal(Guid Id, string Name) : ITerminal;

        private record Restaurant(string Name, string DepartmentCode) : IRestaurant;

        /// <summary>
        /// Throws makes only GetHostTerminal fail; the other two calls always return values.
        /// </summary>
        private record Operations(bool Throws) : IOperationService
        {
            public Guid GetHostAgentId() => Guid.NewGuid();
            public ITerminal GetHostTerminal() =>
                Throws ? throw new InvalidOperationException("No terminal") : new Terminal(Guid.NewGuid(), "Till 1");
            public IRestaurant GetHostRestaurant() => new Restaurant("Cafe", "0042");
        }
    }
}
