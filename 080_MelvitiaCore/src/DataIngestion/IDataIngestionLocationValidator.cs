using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Core.DataIngestion
{
    /// <summary>
    /// Interface used for validating a location used for data ingestion.
    /// </summary>
    public interface IDataIngestionLocationValidator
    {
        /// <summary>
        /// Validate the source local data location, gets as input list of paths currently and will return the result along with the human friendly message as required.
        /// </summary>
        /// <param name="localDataLocation">Paths from where to pick up the data from, can be files, folders or a combination of both.</param>
        /// <returns></returns>
        LocationValidationResult ValidateSourceWithMessage(IEnumerable<IFileSystemPath> localDataLocation);

        /// <summary>
        /// Validate the cloud destination folder, validations might be slightly different when validating the destination.
        /// </summary>
        /// <param name="cloudDestination">Cloud destination folder where the data needs to be uploaded</param>
        LocationValidationResult ValidateDestinationWithMessage(FolderPath cloudDestination);

        /// <summary>
        /// Check the content of the path list is under the same parent or not.
        /// </summary>
        /// <param name="localDataLocation"></param>
        /// <returns></returns>
        bool HasSameParent(IEnumerable<IFileSystemPath> localDataLocation);
    }
}
