/*
 * Event arguments that carry one file system path, checked when constructed and read-only
 * afterwards.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    public class PropertyUpdatedEventArgs : EventArgs
    {
        public FileSystemPath Path { get; }

        public PropertyUpdatedEventArgs(FileSystemPath path)
        {
            // The check runs on the path's string form.
            Check.IsNotNullOrWhitespace((string)path, nameof(path));

            this.Path = path;
        }
    }
}
