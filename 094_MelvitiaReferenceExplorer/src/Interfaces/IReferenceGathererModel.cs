namespace Melvitia.ReferenceExplorer.Interfaces
{
    using Autodesk.Common.IO;
    using System.Collections.Generic;
    using Common.Contracts.Interfaces;

    /// <summary>
    /// Provides an abstraction over some kind of resource to gather a reference graph.
    /// </summary>
    public interface IReferenceGathererModel
    {
        /// <summary>
        /// Gets a list of supported file filters.
        /// </summary>
        IEnumerable<string> FileFilters { get; }

        /// <summary>
        /// Builds a reference graph given the provided file path to lead the reference gathering process.
        /// </summary>
        /// <param name="filePath">
        /// Path to the file that leads the reference gathering process.
        /// </param>
        /// <param name="parentWindowHandle">
        ///     Parent window handle to own progress dialogs, if any.
        /// </param>
        /// <returns>A reference graph that corresponds to the gathered references.</returns>
        ILocalReferenceGraph LoadGraph(FilePath filePath, System.IntPtr parentWindowHandle, System.Threading.CancellationToken cancelToken);
    }
}
