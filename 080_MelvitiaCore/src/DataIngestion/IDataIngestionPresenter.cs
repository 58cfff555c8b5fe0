using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Core.DataIngestion
{
    /// <summary>
    /// Interface to present the data ingestion wizard.
    /// </summary>
    public interface IDataIngestionPresenter
    {
        /// <summary>
        /// Display the data ingestion wizard.
        /// </summary>
        void Show();

        /// <summary>
        /// Display the data ingestion wizard using the destination path provided.
        /// </summary>
        /// <param name="destinationPath">Cloud destination path.</param>
        void Show(FolderPath destinationPath);

        /// <summary>
        /// Display the data ingestion wizard using the supplied local and destination paths.
        /// </summary>
        /// <param name="destinationPath">Cloud destination path.</param>
        /// <param name="sourcePaths">Local data paths.</param>
        void Show(FolderPath destinationPath, IEnumerable<IFileSystemPath> sourcePaths);
    }
}
