/*
 * Loads assemblies the runtime cannot find from a same-named .dll beside the executing assembly;
 * AddResolver attaches the handler to the current AppDomain, so it must run before the first
 * failed load.
 */
using System;

namespace HydroCalcs
{
    class LocalAssemblyReslover
    {
        private static System.Reflection.Assembly Myhandler(object sender, ResolveEventArgs e)
        {
            string asmDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string asmName = e.Name;
            int pos = asmName.IndexOf(",");
           
            string dllname;
            if (pos > 0)
            {
                dllname = e.Name.Substring(0, pos);
            }
            else
            {
                dllname = e.Name;
            }

            string asmPath = System.IO.Path.Combine(asmDir, dllname + ".dll");
            // Returning null lets the load fail as usual.
            if (!System.IO.File.Exists(asmPath))
                return null;
            return System.Reflection.Assembly.LoadFrom(asmPath);
        }

        public static void AddResolver()
        {
            // Each call adds one more subscription.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Myhandler);
        }
    }
}
