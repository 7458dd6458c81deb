// Sample plug-in for the runner, in its own assembly as a real plug-in is: not part of the SDK.
// Its Run() writes one line to SamplePlugin.log beside its own assembly, so that a run can be seen.
using System;
using System.IO;
using System.Reflection;
using ASM300PluginSDK;

namespace ASM300SamplePlugin
{
    /// <summary>
    /// Sample plug-in that records each run.
    /// </summary>
    public class SamplePlugin : IASM300OpePlugin
    {
        /// <summary>
        /// Appends "Run &lt;time&gt;" to SamplePlugin.log beside the assembly.
        /// </summary>
        public void Run()
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            File.AppendAllText(Path.Combine(folder, "SamplePlugin.log"), "Run " + DateTime.Now.ToString("s") + Environment.NewLine);
        }
    }
}
