/*
 * Serializable result of reading a file's references. It carries the references found, the
 * provider's result properties, any exception, and whether the result may be cached. All of these
 * are set once through the constructor.
 */
using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References{
    [Serializable]
    public struct GetReferencesResult {
        public GetReferencesResult(FileReference[] references, ProviderPropertyResult[] resultProperties, Exception exception, bool isCacheable) : this()
        {
            this.References = references;
            this.ResultProperties = resultProperties;
            this.Exception = exception;
            this.IsCacheable = isCacheable;
        }

        public ProviderPropertyResult[] ResultProperties { get; private set; }

        public FileReference[] References { get; private set; }

        public Exception Exception { get; private set; }

        public bool IsCacheable { get; private set; }
    }
}
