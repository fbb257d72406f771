/*
 * Starts and stops a front-office plugin. The constructor builds a Serilog logger that writes to
 * Sentry and an IikoSink, initializes the plugin context and view session, passes a shared
 * subscription stack to Main.Run, and logs a start message. Any startup exception is caught and
 * written only to the host log, so a failed step silently skips the ones after it. Dispose undoes
 * startup in reverse: it stops Main, disposes subscriptions, shuts down the view session and
 * flushes Serilog, with each step guarded so one failure doesn't block the rest.
 */
using System;
using Awesome.Iiko.ViewSession;
using Plugin.Ixtano;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Sentry.Serilog;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin {
    [PluginLicenseModuleId( 21016318 )]
    public sealed class EntryPoint : IFrontPlugin {
        /// <summary>
        /// Filled by Main.Run; a stack so that Dispose releases the items in the reverse order of
        /// their registration.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint() {
            subscriptions = new Stack<IDisposable>();
            try {
                // The logger is created first so later steps can log through Serilog; if this
                // throws, Main never runs and the plugin stays idle.
                InitializeComponents();
                Awesome.Iiko.ViewSession.ViewSession.Initialize();
                Main.Run( subscriptions );
                ShowStartInfo();
            } catch( Exception e ) {
                PluginContext.Log.Error( e.Message, e );
            }
        }

        private void ShowStartInfo() {
            try {
                const string projectName = Consts.ProjectName;
                const string releaseVersion = Consts.ReleaseVersion;
                const string releaseType = Consts.ReleaseType;
                const string template = "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}";
                // Logged at Warning because that is the minimum level Sentry sends as an event, so
                // the start is recorded there and not kept only as a breadcrumb.
                Serilog.Log.Warning( template, projectName, releaseVersion, releaseType );
            }
            catch( Exception e ) {
                PluginContext.Log.Error( e.Message, e );
            }
        }

        private void InitializeComponents() {
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
        }

        private static void InitializeLogger() {
            const string projectName = Consts.ProjectName;
            const string releaseVersion = Consts.ReleaseVersion;
            const string releaseType = Consts.ReleaseType;
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty( "ProjectName", projectName )
                .Enrich.WithProperty( "SourceName", Consts.SourceName )
                .Enrich.WithProperty( "ReleaseVersion", releaseVersion )
                .Enrich.WithProperty( "ReleaseType", releaseType )
                .WriteTo.Sentry(
                    item => {
                        item.Dsn = "https://PUBLIC_KEY@sentry.example/49";
                        item.SendDefaultPii = true;
                        item.StackTraceMode = StackTraceMode.Enhanced;
                        item.MaxBreadcrumbs = 300;
                        item.Environment = releaseType;
                        item.Release = releaseVersion;
                        // Information and higher become breadcrumbs, up to 300 of them, attached
                        // to later events, while only Warning and higher are sent as events.
                        item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                        item.MinimumEventLevel = LogEventLevel.Warning;
                        item.DefaultTags.Add( "ProjectName", projectName );
                        item.DefaultTags.Add( "SourceName", Consts.SourceName );
                        item.DefaultTags.Add( "ReleaseVersion", releaseVersion );
                        item.DefaultTags.Add( "ReleaseType", releaseType );
                        // Host values are read once when the logger is built, so they stay fixed
                        // for its lifetime; if any of these queries throws, no logger is created.
                        AddIikoTags( item );
                    }
                )
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags( SentrySerilogOptions item ) {
            item.DefaultTags.Add( "HostAgentId", PluginContext.Operations.GetHostAgentId().ToString() );
            ITerminal terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add( "TerminalId", terminal.Id.ToString() );
            item.DefaultTags.Add( "TerminalName", terminal.Name );
            IRestaurant restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add( "RestaurantName", restaurant.Name );
            item.DefaultTags.Add( "DepartmentCode", restaurant.DepartmentCode );
        }

        public void Dispose() {
            try {
                Main.Stop();
            } catch( System.Runtime.InteropServices.InvalidComObjectException ) {
                // Для устойчивой работы плагина на .Net <= 4.5.2
            } catch( Exception e ) {
                PluginContext.Log.Error( e.Message, e );
            }

            // The catch sits inside the loop, so every subscription is still popped and disposed
            // even when an earlier one throws.
            while( subscriptions.Any() ) {
                try {
                    subscriptions.Pop().Dispose();
                } catch( System.Runtime.InteropServices.InvalidComObjectException ) {
                    // Для устойчивой работы плагина на .Net <= 4.5.2
                } catch( Exception e ) {
                    PluginContext.Log.Error( e.Message, e );
                }
            }

            try {
                Awesome.Iiko.ViewSession.ViewSession.Shutdown();
            } catch( Exception e ) {
                PluginContext.Log.Error( e.Message, e );
            }

            // Flushes buffered Sentry events before shutdown; the final message goes to the host
            // log because Serilog is closed by this point.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info( "Plugin stopped." );
        }
    }
}
