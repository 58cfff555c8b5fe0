using System.IO;
using System.Reflection;

namespace c
{
    /// <summary>
    /// Static constructor loads all four runtime libraries once, before the first access to
    /// SACRuntimeAssembly; if any file is missing, the type initializer throws and every later
    /// access fails too.
    /// </summary>
    internal class SACRuntimeLoader
    {
        private static Assembly runtimeAssembly;

        static SACRuntimeLoader()
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Dependencies load before the runtime library, so they are already in the load-from
            // context when it resolves them.
            Assembly.LoadFrom(Path.Combine(location, "SACRuntime/Subassembly.WorkflowEngine.dll"));
            Assembly.LoadFrom(Path.Combine(location, "SACRuntime/Subassembly.ActivityLibrary.dll"));
            Assembly.LoadFrom(Path.Combine(location, "SACRuntime/Subassembly.API.dll"));
            var path = "SACRuntime/Subassembly.CivilRuntime.dll";
            runtimeAssembly = Assembly.LoadFrom(Path.Combine(location, path));
        }

        public static Assembly SACRuntimeAssembly
        {
            get { return runtimeAssembly; }
        }
    }
}
