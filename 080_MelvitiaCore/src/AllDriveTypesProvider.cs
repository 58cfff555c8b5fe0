/*
 * Supplies a fixed list of three drive-type keys; the drive-type service selector takes its list
 * of known keys from an IDriveTypesProvider such as this.
 */
using System.Collections;
using System.Collections.Generic;
using Melvitia.Common.Contracts;

namespace Melvitia.Core
{
    public sealed class AllDriveTypesProvider : IDriveTypesProvider
    {
        public IEnumerable<string> DriveTypes { get; } = new[]
           {
               "Autodesk.DataSourceType.BIMDocs",
               "Autodesk.DataSourceType.Fusion",
               "Autodesk.DataSourceType.Drive"
           };
    }
}
