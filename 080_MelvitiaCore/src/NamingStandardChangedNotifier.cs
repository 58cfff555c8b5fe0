/*
 * Turns naming-standard and compliance callbacks into .NET events, raising each one synchronously
 * on the calling thread with newly built event arguments. Both events start with an empty
 * delegate, so Invoke needs no null check even with no subscribers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Core
{
    [SuppressMessage("ReSharper", "UnusedType.Global", Justification = "Instantiated via Dependency Injection.")]
    internal sealed class NamingStandardChangedNotifier : INamingStandardChangedNotifier
    {
        public void OnNamingStandardChanged(
            FileSystemPath parentFolder,
            FileSystemPath targetFolder,
            IFolderNamingStandard namingStandard)
        {
            // The paths are rebuilt from their string form, so subscribers receive new
            // FileSystemPath instances rather than the caller's objects.
            NamingStandardChanged.Invoke(
                this,
                new NamingStandardChangedEventArgs(
                    new FileSystemPath((string)parentFolder),
                    new FileSystemPath((string)targetFolder),
                    namingStandard));
        }

        public void OnComplianceStatusChanged(FilePath filePath, IFileComplianceInformation complianceInformation)
        {
            ComplianceStatusChanged.Invoke(
                this,
                new ComplianceStatusChangedEventArgs(
                    new FilePath((string)filePath),
                    complianceInformation));
        }

        /// <summary>
        /// Handlers run in subscription order; one that throws stops the handlers after it, and the
        /// exception reaches the caller of the On method.
        /// </summary>
        public event EventHandler<NamingStandardChangedEventArgs> NamingStandardChanged = delegate { };
        public event EventHandler<ComplianceStatusChangedEventArgs> ComplianceStatusChanged = delegate { };
    }
}
