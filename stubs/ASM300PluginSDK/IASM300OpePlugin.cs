// Stand-in for the plug-in SDK's interface: only what ASM300RunPlugin calls (Run).
namespace ASM300PluginSDK
{
    /// <summary>
    /// A plug-in that the runner loads by type name and starts.
    /// </summary>
    public interface IASM300OpePlugin
    {
        /// <summary>
        /// Runs the plug-in's operation.
        /// </summary>
        void Run();
    }
}
