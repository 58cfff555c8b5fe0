using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataIngestionFileDialogs
{
    FilePath ShowFindNewReferenceSelectionDialog(FilePath originalPath);

    FilePath ShowInventorProjectSelectionDialog();
}
