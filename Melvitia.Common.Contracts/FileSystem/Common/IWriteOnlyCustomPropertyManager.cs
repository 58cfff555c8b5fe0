using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IWriteOnlyCustomPropertyManager
{
    Task SetLockStatusPropertyAsync(FileSystemPath path, IFileLockInformation lockInformation);

    Task SetComplianceStatusPropertyAsync(FileSystemPath path, IFileComplianceInformation complianceInformation);

    Task UpdateFileLocalStateAsync(FileSystemPath path, IEnumerable<IItemAttribute> fileAttributes);

    Task UpdateFolderLocalStateAsync(FileSystemPath path, IEnumerable<IItemAttribute> folderAttributes);
}
