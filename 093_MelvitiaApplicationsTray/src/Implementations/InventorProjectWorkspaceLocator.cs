/*
 * Answers the locator contract by asking the services bridge for a project file found through the
 * workspace paths of the source file. The window handle is unused.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
   internal sealed class InventorProjectWorkspaceLocator : IInventorProjectLocator
   {
      private readonly IMelvitiaServicesBridge service;

      public InventorProjectWorkspaceLocator(IMelvitiaServicesBridge service)
      {
         this.service = service ?? throw new ArgumentNullException(nameof(service));
      }

      public FilePath LocateInventorProjectFile(FilePath sourceFile, IntPtr parentWindowHandle)
      {
         // Passes on whatever the bridge returns, null included. A null tells the resolver to try
         // the next locator.
         return this.service.GetInventorProjectFromWorkspacePaths(sourceFile);
      }
   }
}
