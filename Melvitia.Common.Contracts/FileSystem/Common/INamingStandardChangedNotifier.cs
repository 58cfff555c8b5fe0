using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface INamingStandardChangedNotifier
{
    void OnComplianceStatusChanged(FilePath filePath, IFileComplianceInformation complianceInformation);

    event EventHandler<NamingStandardChangedEventArgs> NamingStandardChanged;

    event EventHandler<ComplianceStatusChangedEventArgs> ComplianceStatusChanged;
}
