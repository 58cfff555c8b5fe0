using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public class ComplianceStatusChangedEventArgs : EventArgs
{
    public ComplianceStatusChangedEventArgs(FilePath filePath, IFileComplianceInformation complianceInformation)
    {
        FilePath = filePath;
        ComplianceInformation = complianceInformation;
    }

    public FilePath FilePath { get; }

    public IFileComplianceInformation ComplianceInformation { get; }
}
