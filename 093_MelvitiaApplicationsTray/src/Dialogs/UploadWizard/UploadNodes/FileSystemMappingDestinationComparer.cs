/*
 * Equality comparer for file system mappings that looks only at the destination path. The source
 * item is ignored, so two mappings that send different sources to the same destination count as
 * equal.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class FileSystemMappingDestinationComparer : IEqualityComparer<FileSystemMapping>
    {
        public bool Equals(FileSystemMapping? x, FileSystemMapping? y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // Two nulls were already matched by the reference check, so one null and one non-null
            // never match.
            if (x is null || y is null)
            {
                return false;
            }

            return x.Destination.Equals(y.Destination);
        }

        public int GetHashCode(FileSystemMapping obj)
        {
            return obj.Destination.GetHashCode();
        }
    }
}
