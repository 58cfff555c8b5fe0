using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Linq;

namespace JALVIREX.Providers.ExtensionMethods
{
    public static class FileOperationProviderTypesFactoryExtensions
    {
        /// <summary>Makes the reference that a requested path change stands for, with the given update support.</summary>
        public static IFileReference CreateFileReferenceFromFileReferenceIn(this IFileOperationProviderTypesFactory typesFactory, IFileReferenceIn reference, UpdateSupport updateSupport)
            => typesFactory.CreateFileReference(reference.RefId, reference.Path, reference.Path, updateSupport, null);

        public static IEnumerable<IFileReference> CreateFileReferencesFromFileReferenceIns(this IFileOperationProviderTypesFactory typesFactory, IEnumerable<IFileReferenceIn> references, UpdateSupport updateSupport)
            => references.Select(r => typesFactory.CreateFileReferenceFromFileReferenceIn(r, updateSupport)).ToList();
    }
}
