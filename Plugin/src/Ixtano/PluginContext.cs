/*
 * Writes one Serilog information line when the plugin context is initialized.
 */
using Serilog;

namespace Plugin.Ixtano {
    /// <summary>
    /// Контекст плагина
    /// </summary>
    public static class PluginContext {
        public static void Initialize() {
            Log.Information( "Plugin context initialized." );
        }
    }
}
