using System.Collections.Generic;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Where the add-in store looks for add-ins: the pipeline (root) folder, against which the
    /// add-ins' relative executable paths are resolved, and further lookup folders.
    /// </summary>
    public sealed class AddInStoreSettings : IAddInStoreSettings
    {
        public AddInStoreSettings(string rootFolderPath, IReadOnlyList<string> providerLookupPaths)
        {
            RootFolderPath = rootFolderPath;
            ProviderLookupPaths = providerLookupPaths;
        }

        public string RootFolderPath { get; }

        public IReadOnlyList<string> ProviderLookupPaths { get; }
    }
}
