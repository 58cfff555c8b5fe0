using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The provider-property handling that the add-in framework way of a file service shares.
    /// </summary>
    internal interface IFileServiceBaseInternal
    {
        void SetProperties(ProviderProperty[] properties, IList<string> values);
        void UpdateProperties(ProviderProperty[] properties, IList<string> values);
    }
}
