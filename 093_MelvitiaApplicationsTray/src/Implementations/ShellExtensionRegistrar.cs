using System;
using System.IO;
using Melvitia.ShellExtensions.Registration;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Registers the drag-and-drop shell extension (Melvitia.ShellExtensions.DragDropHandler, laid out next
    /// to the tray) as an in-process COM server for the current user, and the folders' drop menu entry
    /// that points at it; UnregisterAll removes both.
    /// </summary>
    internal sealed class ShellExtensionRegistrar : IShellExtensionRegistrar, IShellExtensionUnregistrar
    {
        private const string DragDropHandlerClassId = "{1A3959A2-06D6-4FED-83E4-C92EC3718448}";
        private const string DragDropHandlerAssembly = "Melvitia.ShellExtensions.DragDropHandler";
        private const string DragDropHandlerClass = "Melvitia.ShellExtensions.DragDropHandler.DragDropHandler";
        private const string DragDropHandlerKeyName = "ConnectedDesktopDragDropHandler";
        private const string DirectoryDragDropHandlersKey = @"Software\Classes\Directory\shellex\DragDropHandlers";

        public void RegisterAll()
        {
            string codeBase = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DragDropHandlerAssembly + ".dll")).AbsoluteUri;
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                using var clsidSubKey = registryKeyToUse.CreateSubKey(@"Software\Classes\CLSID\" + DragDropHandlerClassId, true);
                clsidSubKey.SetValue("", DragDropHandlerKeyName);
                using var inprocServer32SubKey = clsidSubKey.CreateSubKey("InprocServer32", true);
                inprocServer32SubKey.SetValue("", "mscoree.dll");
                inprocServer32SubKey.SetValue("Assembly", DragDropHandlerAssembly);
                inprocServer32SubKey.SetValue("Class", DragDropHandlerClass);
                inprocServer32SubKey.SetValue("CodeBase", codeBase);
                inprocServer32SubKey.SetValue("ThreadingModel", "Apartment");

                using var handlerSubKey = registryKeyToUse.CreateSubKey(DirectoryDragDropHandlersKey + @"\" + DragDropHandlerKeyName, true);
                handlerSubKey.SetValue("", DragDropHandlerClassId);
            }, "RegisterShellExtensions");
        }

        public void UnregisterAll()
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                registryKeyToUse.DeleteSubKeyTree(DirectoryDragDropHandlersKey + @"\" + DragDropHandlerKeyName, false);
                registryKeyToUse.DeleteSubKeyTree(@"Software\Classes\CLSID\" + DragDropHandlerClassId, false);
            }, "UnregisterShellExtensions");
        }
    }
}
