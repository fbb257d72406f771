/*
 * Writes a Serilog line when the plugin's main work starts and another when it stops; Run receives
 * the caller's subscription stack.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.Ixtano {
    /// <summary>
    /// Основная работа плагина
    /// </summary>
    public static class Main {
        public static void Run( Stack<IDisposable> subscriptions ) {
            Log.Information( "Main started." );
        }

        public static void Stop() {
            Log.Information( "Main stopped." );
        }
    }
}
