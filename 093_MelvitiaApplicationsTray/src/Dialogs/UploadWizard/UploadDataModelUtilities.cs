using System.Linq;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal static class UploadDataModelUtilities
    {
        /// <summary>True when no sources have been chosen yet.</summary>
        public static bool IsInitialDataSetEmpty(IUploadDataModel dataModel)
            => dataModel.InitialDataSet == null || !dataModel.InitialDataSet.Any();
    }
}
