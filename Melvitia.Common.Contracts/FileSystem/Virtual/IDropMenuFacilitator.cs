using System.Collections.Generic;
using Autodesk.Common.IO;
using System.ComponentModel;
using Autodesk.Common;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDropMenuFacilitator
{
    /// <summary>The menu options offered when the selection is dropped on the destination.</summary>
    IEnumerable<IMenuOption> GetDropMenus(IEnumerable<FileSystemPath> selection, FolderPath destinationPath);

    /// <summary>Runs the chosen drop option; false when it isn't one of this facilitator's.</summary>
    bool TryExecuteDropCommand(string menuOptionId, IEnumerable<FileSystemPath> selection, FolderPath destinationPath, bool moveSourceFiles);
}
