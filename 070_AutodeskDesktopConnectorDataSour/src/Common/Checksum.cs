using System;
using System.IO;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// Only I/O and access failures return null. Any other exception still propagates.
    /// </summary>
    internal static class Checksum
    {
        /// <summary>
        /// CRC32 calculation may fail for files or folders if an
        /// exception is thrown during the process.
        /// In such case: Return: null
        /// </summary>
        /// <param name="fileName"> File path to go int calculate CRC32 </param>
        public static int? TryCalculateCrc32(string fileName)
        {
            try
            {
                int calculatedCrc32 = Autodesk.Common.Algorithms.Checksum.CalculateCrc32(fileName);

                return calculatedCrc32;
            }
            catch (System.Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

    }
}
