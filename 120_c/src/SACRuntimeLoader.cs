/*
 * Loads four runtime libraries from a SACRuntime folder beside the executing assembly, and exposes
 * only the last one loaded.
 */
using System.IO;
using System.Reflection;

namespace c
{
    internal class SACRuntimeLoader
    {
        private static Assembly runtimeAssembly;

        /// <summary>
        /// Runs once, on first use of SACRuntimeAssembly. If a file is missing, LoadFrom throws,
        /// and the caller sees a TypeInitializationException.
        /// </summary>
        static SACRuntimeLoader()
        {
            string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Assembly.LoadFrom(Path.Combine(directoryName, "SACRuntime/Subassembly.WorkflowEngine.dll"));
            Assembly.LoadFrom(Path.Combine(directoryName, "SACRuntime/Subassembly.ActivityLibrary.dll"));
            Assembly.LoadFrom(Path.Combine(directoryName, "SACRuntime/Subassembly.API.dll"));
            runtimeAssembly = Assembly.LoadFrom(Path.Combine(directoryName, "SACRuntime/Subassembly.CivilRuntime.dll"));
        }

        public static Assembly SACRuntimeAssembly => runtimeAssembly;
    }
}
