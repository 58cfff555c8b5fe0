using System.Collections.Generic;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    /// <summary>The file-reference calls the disk data sources make to the JALVIREX service.</summary>
    internal interface IJalvirex
    {
        Jalvirex.GetReferencesResult GetFileReferences(string file, string inventorProjectFile);

        bool DoesDwgRequireInventorProjectFile(string file);

        void UpdateFileReferences(string file, string destinationFileName, string inventorProjectFile, IEnumerable<UpdatedReference> updatedReferences);
    }
}
