/*
 * Answers the locator contract by asking the user. The interactive handler is given the parent
 * window handle, and the path the user picks is wrapped in a FilePath. The source file is ignored.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core;
using IInteractive = Melvitia.Common.Contracts.Interfaces.IInteractive;

namespace Melvitia.Applications.Tray.Implementations
{
   internal sealed class InventorProjectUserSelectionLocator : IInventorProjectLocator
   {
      private readonly IInteractive interactiveHandler;

      public InventorProjectUserSelectionLocator(IInteractive interactiveHandler)
      {
         this.interactiveHandler = interactiveHandler ?? throw new ArgumentNullException(nameof(interactiveHandler));
      }

      public FilePath LocateInventorProjectFile(FilePath sourceFile, IntPtr parentWindowHandle)
      {
         var locatedFilePath = this.interactiveHandler.GetInventorProjectFile(parentWindowHandle);
         // A null or empty answer, such as a cancelled prompt, becomes null. The resolver then
         // moves on to the next locator or reports failure.
         if (!string.IsNullOrEmpty(locatedFilePath))
         {
            return new FilePath(locatedFilePath);
         }

         return null;
      }
   }
}
