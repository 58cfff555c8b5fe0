using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    public interface IScanTroubleshootingCategoryFactory
    {
        IScanTroubleshootingCategory Create(IMountedDrive drive, IWorkspaceScanResult scan);
    }
}
