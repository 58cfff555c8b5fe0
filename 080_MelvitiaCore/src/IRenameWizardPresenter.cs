using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    /// <summary>Shows the dialog that renames files to the naming standard of their folder.</summary>
    public interface IRenameWizardPresenter
    {
        Task CreateAndShowRenameDialogAsync(IFolderNamingStandard namingStandard, IFileSystemId parentFolderId, IEnumerable<FileSystemPath> filesToRename);
    }
}
