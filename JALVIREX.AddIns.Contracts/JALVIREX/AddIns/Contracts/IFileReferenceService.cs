using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileReferenceService
    {
        bool SupportsUpdate { get; }
        IGetReferencesResult GetReferences(ISourceFile file, IDictionary<string, string> properties);
        IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IDictionary<string, string> properties);
        void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
        void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
    }
}
