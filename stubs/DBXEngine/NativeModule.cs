// Stand-in for the engine's native module: host application start/stop, opening drawings, and the
// unmanaged dependent-file records. Search paths are taken and not used: the stand-in resolves no references.
using System;
using System.Runtime.InteropServices;
using DBXEngine;

namespace DBXEngineWrapper
{
    public static class NativeModule
    {
        public const string CurrentVersion = "AC1032";
        public const string SynergyInventorRefIdPattern = "^SYN_INV:IDW:(?<InventorRefId>.+)$";

        public static bool HostInitialized { get; private set; }

        public static void InitializeHostApp(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey)
        {
            HostInitialized = true;
        }

        public static void UpdateHostAppParam(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey)
        {
        }

        public static void TerminateHostApp() => HostInitialized = false;

        public static void UninitializeHostApp()
        {
        }

        public static DwgDrawing ReadDrawing(string fileName)
        {
            if (!HostInitialized)
                throw new InvalidOperationException("The host application is not initialized.");
            var drawing = DwgDrawing.Read(fileName);
            if (drawing.IsEncrypted)
                throw new Common.ManagedUtils.SecurityException("The drawing is password protected: " + fileName);
            return drawing;
        }

        public static unsafe DwgDependentFile* CreateDependentFile()
        {
            var file = (DwgDependentFile*)Marshal.AllocHGlobal(sizeof(DwgDependentFile));
            file->Handle = 1;
            return file;
        }

        public static unsafe void ReleaseDependentFile(DwgDependentFile* file) => Marshal.FreeHGlobal((IntPtr)file);
    }
}
