/*
 * Holds a selection of files and folders together with display text that is computed once at
 * construction and returned by ToString. The text is empty for no items, the path itself for one
 * item, and for several items the first item's parent folder combined with a localized resource
 * string. The selection itself is stored as the sequence that was passed in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Applications.Tray.Properties;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class LocalDataLocation
    {
        private readonly string _displayString;

        public LocalDataLocation() : this(Enumerable.Empty<FileSystemPath>())
        {
            
        }

        public LocalDataLocation(FileSystemPath fileOrFolder)
            : this(fileOrFolder.Yield())
        {
        }

        public LocalDataLocation(IEnumerable<FileSystemPath> filesAndFolders)
        {
            FilesAndFolders = filesAndFolders;
            // Computed eagerly, so ToString does no work later. If a lazy source yields different
            // items afterwards, the text no longer matches FilesAndFolders.
            _displayString = DetermineDisplayString(filesAndFolders);
        }

        /// <summary>
        /// For example, C:\Work\a.ipt and C:\Work\b.ipt give C:\Work joined with the localized
        /// text. The parent comes only from the first item, even if later items sit elsewhere.
        /// </summary>
        private static string DetermineDisplayString(IEnumerable<FileSystemPath> filesAndFolders)
        {
            if (filesAndFolders.Any() == false)
                return "";

            if (filesAndFolders.Count() == 1)
                return filesAndFolders.Single();

            return System.IO.Path.Combine(System.IO.Directory.GetParent(filesAndFolders.First()).FullName, Resources.DataIngestionWizardVariousItems);
        }

        public IEnumerable<FileSystemPath> FilesAndFolders { get; }

        public override string ToString()
        {
            return _displayString;
        }
    }
}
