using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils
{
    /// <summary>
    /// The work behind a reference service view, done either the add-in framework way or the service collection way.
    /// </summary>
    internal interface IFileReferenceServiceBaseInternal
    {
        bool SupportsUpdate { get; }
        GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties);
        UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties);
        void SetProperties(ProviderProperty[] properties, IList<string> values);
        void UpdateProperties(ProviderProperty[] properties, IList<string> values);
    }
}
