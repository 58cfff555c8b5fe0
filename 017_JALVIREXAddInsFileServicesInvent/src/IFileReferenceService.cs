/*
 * Declares the contract for reading and updating a source file's references. Every call works
 * through the IProviderPropertyManager it is given.
 */
using System.Collections.Generic;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public interface IFileReferenceService
    {
        IGetReferencesResult GetReferences(
            ISourceFile file,
            IProviderPropertyManager propertyManagerInstance);

        IUpdateReferencesResult UpdateReferences(
            ISourceFile file,
            IEnumerable<IFileReferenceIn> references,
            IProviderPropertyManager propertyManagerInstance);

        /// <summary>
        /// Does the same update as the overload above, but also returns redirection information as
        /// a string through an out parameter.
        /// </summary>
        IUpdateReferencesResult UpdateReferences(
            ISourceFile file,
            IEnumerable<IFileReferenceIn> references,
            IProviderPropertyManager propertyManagerInstance,
            out string redirectionInfo);
    }
}
