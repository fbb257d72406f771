// Stand-in for Awesome.Iiko.ViewSession (not served by NuGet): the real one hosts the plug-in's
// windows on the POS screen, which is not here, so both calls do nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
