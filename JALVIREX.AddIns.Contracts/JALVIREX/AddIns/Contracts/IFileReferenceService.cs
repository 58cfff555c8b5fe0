using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    [System.Runtime.InteropServices.Guid("c07ad381-b48d-57a1-94db-c14e9c964877")]
    public interface IFileReferenceService
    {
        bool SupportsUpdate { get; }
        IGetReferencesResult GetReferences(ISourceFile file, IDictionary<string, string> properties);
        IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IDictionary<string, string> properties);
        void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
        void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
    }
}
