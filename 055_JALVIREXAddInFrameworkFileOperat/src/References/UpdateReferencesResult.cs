/*
 * Serializable result of updating a file's references. It holds each updated reference with its
 * state, the provider's result properties and any exception. The private setters mean these are
 * fixed at construction.
 */
using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References
{
    [Serializable]
    public struct UpdateReferencesResult
    {
        public UpdateReferencesResult(UpdatedFileReference[] updatedReferences, ProviderPropertyResult[] resultProperties, Exception exception) : this()
        {
            this.ResultProperties = resultProperties;
            this.UpdatedReferences = updatedReferences;
            this.Exception = exception;
        }

        public UpdatedFileReference[] UpdatedReferences { get; private set; }

        public ProviderPropertyResult[] ResultProperties { get; private set; }

        public Exception Exception { get; private set; }
    }

}
