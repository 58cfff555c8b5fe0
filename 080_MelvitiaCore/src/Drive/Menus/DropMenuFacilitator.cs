/*
 * Serves drop menus by forwarding both the option query and the command to the one partial drop
 * facilitator whose Id is UploadReferencesForDrop. Other facilitators in the injected collection
 * are not used.
 */
namespace Melvitia.Core.Drive.Menus
{
    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class DropMenuFacilitator : IDropMenuFacilitator
    {
        private readonly IEnumerable<IPartialDropMenuFacilitator> partialDropMenuFacilitators;

        public DropMenuFacilitator(IEnumerable<IPartialDropMenuFacilitator> partialDropMenuFacilitators)
        {
            this.partialDropMenuFacilitators = partialDropMenuFacilitators ?? throw new ArgumentNullException("partialDropMenuFacilitators");
        }

        public IEnumerable<IMenuOption> GetDropMenus(IEnumerable<FileSystemPath> selection, FolderPath destinationPath)
        {
            // The facilitator is looked up on every call, and the result is checked with
            // GetNonNullOrThrow before it is used; the name passed to that check is the calling
            // method's.
            var facilitator = this.partialDropMenuFacilitators.FirstOrDefault(x => x.Id == MenuFacilitatorId.UploadReferencesForDrop);
            Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(facilitator, nameof(facilitator), "GetDropMenus");

            return facilitator.GetDropMenus(selection, destinationPath);
        }

        public bool TryExecuteDropCommand(string menuOptionId, IEnumerable<FileSystemPath> selection, FolderPath destinationPath, bool moveSourceFiles)
        {
            var facilitator = this.partialDropMenuFacilitators.FirstOrDefault(x => x.Id == MenuFacilitatorId.UploadReferencesForDrop);
            Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(facilitator, nameof(facilitator), "TryExecuteDropCommand");

            // The moveSourceFiles flag and the result are passed through unchanged.
            return facilitator.TryExecuteDropCommand(menuOptionId, selection, destinationPath, moveSourceFiles);
        }
    }
}
