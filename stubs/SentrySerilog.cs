// Stand-in for Sentry.Serilog (not served by NuGet): a Serilog sink that hands events on to the
// Sentry package.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        /// <summary>
        /// Adds the sink that starts the Sentry SDK with the configured options.
        /// </summary>
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }

    /// <summary>
    /// Events at or above MinimumEventLevel are captured, those at or above MinimumBreadcrumbLevel
    /// become breadcrumbs; disposing the sink flushes and closes the SDK.
    /// </summary>
    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            var (level, breadcrumbLevel) = logEvent.Level switch
            {
                LogEventLevel.Verbose or LogEventLevel.Debug => (SentryLevel.Debug, BreadcrumbLevel.Debug),
                LogEventLevel.Information => (SentryLevel.Info, BreadcrumbLevel.Info),
                LogEventLevel.Warning => (SentryLevel.Warning, BreadcrumbLevel.Warning),
                LogEventLevel.Error => (SentryLevel.Error, BreadcrumbLevel.Error),
                _ => (SentryLevel.Fatal, BreadcrumbLevel.Fatal)
            };

            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = level });
            }

            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: breadcrumbLevel);
            }
        }

        public void Dispose()
        {
            _sdk.Dispose();
        }
    }
}
