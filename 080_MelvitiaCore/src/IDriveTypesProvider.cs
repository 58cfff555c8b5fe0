/*
 * Exposes the drive type names as a string sequence.
 */
using System.Collections.Generic;

namespace Melvitia.Core
{
    public interface IDriveTypesProvider
    {
        public IEnumerable<string> DriveTypes { get; }
    }
}
