using JALVIREX.AddIns.Contracts;
using System.Collections.Generic;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    /// <summary>
    /// Hands out a shared file reference service, created on first request.
    /// </summary>
    public interface IFileReferenceServiceSingleton
    {
        IFileReferenceService GetInstance();
    }

	/// <summary>
	/// Reference listing and repointing for one source file per call.
	/// </summary>
	public interface IFileReferenceService
    {
        /// <summary>
        /// Returns the list of references.
        /// </summary>
        /// <param name="file">Source <see cref="ISourceFile"/> object</param>
        /// <returns>An instance of <see cref="IGetReferencesResult"/></returns>
        IGetReferencesResult GetReferences(ISourceFile file);

        /// <summary>
        /// Updates the list of references
        /// </summary>
        /// <param name="file">Source <see cref="ISourceFile"/> object</param>
        /// <param name="references">Collection of <see cref="IFileReferenceIn"/>.</param>
        /// <returns>An instance of <see cref="IUpdateReferencesResult"/></returns>
        IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references);
    }
}
