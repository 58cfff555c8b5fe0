using Autodesk.Common.IO;
using Melvitia.Common.Utilities.Collections;
using Melvitia.FileSystem.Common.Contracts;
using System;
using System.Collections.Generic;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Drive
{
    /// <summary>
    /// Determines what drive provides the
    /// active menu options given a path and set of mounted drives.
    /// </summary>
    public interface IDriveSelector
    {
        /// <summary>
        /// Find the mounted drive based on the provided path.
        /// </summary>
        /// <param name="path">The drive this path is on will be found.</param>
        /// <returns>A valid virtual drive if found. This method throws exception if an unsupported drive is pointed to by the path.</returns>
        IMountedDrive FindDriveByPath(IFileSystemPath path);

        /// <summary>
        /// Find the mounted drive based on the provided path. 
        /// </summary>
        /// <param name="path">The path we are looking for in .</param>
        /// <returns>A valid virtual drive if found in the mounted drives. Returns NULL if no match is found.</returns>
        IMountedDrive TryFindDriveByPath(IFileSystemPath path);

        /// <summary>
        ///     Determines the vfs drive which all backs all of the paths given by a potentially hierarchical path selection
        ///     structure.
        /// </summary>
        /// <param name="paths">
        ///     A container of  <see cref="IFileSystemPath"/> which may be hierarchical. When the paths are hierarchical,
        ///     the children of any containing path are ignored because they are outside the selection
        ///     (e.g. <b>C:/foo/bar:baz/qux</b> would ignore <b>baz/qux</b>).
        ///     <br/>
        ///     The input <see cref="IFileSystemPath"/> may also accept hashed paths (e.g.
        ///     <b>C:/foo/bar:$0/qux</b> is a valid path, see <see cref="IHashMapper"/>.
        /// </param>
        /// <returns>The drive which is backing all of the given paths. This will throw if they are not all on the same drive. </returns>
        IMountedDrive FindDriveForAll(IEnumerable<IFileSystemPath> paths);

        /// <summary>
        ///     This is just a convenience method for the common case of asking if any of a collection of paths is for
        ///     the given drive. A given path is included if it is <i>on</i> the same drive or <i>relative</i> to a
        ///     mapped directory in the drive.
        /// </summary>
        /// <param name="paths">
        ///     The paths to be searched on the given drive.
        /// </param>
        IMountedDrive FindDriveForAny(IEnumerable<IFileSystemPath> paths);

        /// <summary>
        ///     This is useful when you've asked the API for a drive and want to look it up again.
        /// </summary>
        IMountedDrive FindDriveByInstanceId(Guid id);

        /// <summary>
        ///     This is useful to find drive with type
        /// </summary>
        IMountedDrive FindDriveByType(string type);

        /// <summary>
        ///     Gets all currently mounted drives.
        /// </summary>
        IReadOnlyCollection<IMountedDrive> GetMountedDrives();
    }
}
