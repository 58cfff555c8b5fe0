/*
 * Supplies a fixed two-key drive-type list, the same as the three-key provider without its last
 * entry.
 */
using System.Collections;
using System.Collections.Generic;
using Melvitia.Core;

namespace Melvitia.Core
{
    public sealed class DriveTypes2Provider : IDriveTypesProvider
    {
        public IEnumerable<string> DriveTypes { get; } = new string[] { "Autodesk.DataSourceType.BIMDocs", "Autodesk.DataSourceType.Fusion" };
    }
}
