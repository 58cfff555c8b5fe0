/*
 * Immutable record of one file copy in a data set: where the file comes from, where it goes, and
 * which LocalReference entries go with it. The constructor passes all three arguments through
 * Check.IsNotNull and stores them as given.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class AddDataSetFileToCopy
    {
        public AddDataSetFileToCopy(FilePath sourcePath, FilePath destinationPath, IEnumerable<LocalReference> referencesToFix)
        {
            Check.IsNotNull(sourcePath, nameof(sourcePath));
            Check.IsNotNull(destinationPath, nameof(destinationPath));
            Check.IsNotNull(referencesToFix, nameof(referencesToFix));
            SourcePath = sourcePath;
            DestinationPath = destinationPath;
            ReferencesToFix = referencesToFix;
        }

        public FilePath SourcePath { get; }
        public FilePath DestinationPath { get; }
        public IEnumerable<LocalReference> ReferencesToFix { get; }
    }
}
