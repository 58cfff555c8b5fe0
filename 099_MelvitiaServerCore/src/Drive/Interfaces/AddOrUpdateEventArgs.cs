/*
 * Immutable event data identifying the drive by id and the relative path of the item that was
 * added or updated.
 */
namespace Melvitia.Server.Core.Drive.Interfaces
{
    using System;
    using Autodesk.Common.IO;

    internal class AddOrUpdateEventArgs : EventArgs
    {
        public AddOrUpdateEventArgs(Guid driveId, RelativePath path)
        {
            DriveId = driveId;
            Path = path;
        }

        public Guid DriveId { get; }
        public RelativePath Path { get; }
    }
}
