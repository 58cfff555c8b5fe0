using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREXTypes = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References
{
    /// <summary>
    /// The contract for a provider file reference;
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.SerializableAttribute()]
    public struct FileReference : JALVIREX.AddIns.Contracts.IFileReference
    {
        private string _refId;
        private string _path;
        private string _storedPath;
        private JALVIREXTypes.UpdateSupport _updateSupportType;
        private System.Collections.Generic.IDictionary<string, string> _metadata;

        JALVIREX.AddIns.Contracts.UpdateSupport JALVIREX.AddIns.Contracts.IFileReference.UpdateSupportType => this.UpdateSupportType.ConvertUpdateSupportToContract();

        /// <summary>
        /// FileReference constructor.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <param name="path">The path of the reference.</param>
        /// <param name="storedPath">The unresolved path stored in the file.</param>
        /// <param name="updateSupportType">Indicates whether the reference can be updated, or what aspect of the reference
        /// can be updated if updates are supported.</param>
        /// <param name="metadata">The metadata associated with this reference.</param>
        public FileReference(
            System.String refId,
            System.String path,
            System.String storedPath,
            JALVIREXTypes.UpdateSupport updateSupportType,
            System.Collections.Generic.IDictionary<string, string> metadata
        )
        {
            _refId = refId;
            _path = path;
            _storedPath = storedPath;
            _updateSupportType = updateSupportType;
            _metadata = metadata;
        }

        /// <summary>
        /// The reference id.
        /// </summary>
        public System.String RefId { get { return _refId; } }

        /// <summary>
        /// The path of the reference.
        /// </summary>
        public System.String Path { get { return _path; } }

        /// <summary>
        /// The unresolved path stored in the file.
        /// </summary>
        public System.String StoredPath { get { return _storedPath; } }

        /// <summary>
        /// Indicates whether the reference can be updated, or what aspect of the reference can be updated if updates are
        /// supported.
        /// </summary>
        public JALVIREXTypes.UpdateSupport UpdateSupportType { get { return _updateSupportType; } set { _updateSupportType = value; } }

        /// <summary>
        /// The metadata associated with this reference.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> Metadata { get { return _metadata; } }
    }

    /// <summary>
    /// An incoming reference contract.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.SerializableAttribute()]
    public struct FileReferenceIn : JALVIREX.AddIns.Contracts.IFileReferenceIn
    {
        private string _refId;
        private string _path;
        private System.Nullable<System.Guid> _providerId;

        /// <summary>
        /// FileReferenceIn constructor.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <param name="path">The path of the reference.</param>
        /// <param name="providerId">The provider id of the vault the reference points to.</param>
        public FileReferenceIn(
            System.String refId,
            System.String path,
            System.Nullable<System.Guid> providerId)
        {
            _refId = refId;
            _path = path;
            _providerId = providerId;
        }

        /// <summary>
        /// The reference id.
        /// </summary>
        public System.String RefId { get { return _refId; } }

        /// <summary>
        /// The path of the reference.
        /// </summary>
        public System.String Path { get { return _path; } }

        /// <summary>
        /// The provider id of the vault the reference points to.
        /// </summary>
        public System.Nullable<System.Guid> ProviderId { get { return _providerId; } }
    }

    /// <summary>
    /// The result of getting references from a file. The result can contain a list of file references, a list of server
    /// property results, and any exceptions that shuold be reported.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.SerializableAttribute()]
    public struct GetReferencesResult : JALVIREX.AddIns.Contracts.IGetReferencesResult
    {
        private FileReference[] _references;
        private ProviderPropertyResult[] _resultProperties;
        private System.Exception _exception;
        private bool _isCacheable;

        System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IFileReference> JALVIREX.AddIns.Contracts.IGetReferencesResult.References => this.References.ConvertMafCollectionToContract<FileReference, JALVIREX.AddIns.Contracts.IFileReference>();
        System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> JALVIREX.AddIns.Contracts.IGetReferencesResult.ResultProperties => this.ResultProperties.ConvertMafCollectionToContract<ProviderPropertyResult, JALVIREX.AddIns.Contracts.IProviderPropertyResult>();

        /// <summary>
        /// GetReferencesResult constructor.
        /// </summary>
        /// <param name="references">The file references.</param>
        /// <param name="resultProperties">The result properties.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="isCacheable">Should the result be cached?</param>
        public GetReferencesResult(
            FileReference[] references,
            ProviderPropertyResult[] resultProperties,
            System.Exception exception,
            bool isCacheable
        )
        {
            _references = references;
            _resultProperties = resultProperties;
            _exception = exception;
            _isCacheable = isCacheable;
        }

        /// <summary>
        /// The result properties.
        /// </summary>
        public ProviderPropertyResult[] ResultProperties { get { return _resultProperties; } }

        /// <summary>
        /// The file references.
        /// </summary>
        public FileReference[] References { get { return _references; } }

        /// <summary>
        /// The exception.
        /// </summary>
        public System.Exception Exception { get { return _exception; } }

        /// <summary>
        /// Should the result be cached?
        /// </summary>
        public bool IsCacheable { get { return _isCacheable; } }
    }

    /// <summary>
    /// An updated reference contract.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.SerializableAttribute()]
    public struct UpdatedFileReference : JALVIREX.AddIns.Contracts.IUpdatedFileReference
    {
        private FileReference _reference;
        private JALVIREXTypes.FileState _status;
        private string _description;
        private System.Exception _exception;

        /// <summary>
        /// UpdatedFileReference constructor.
        /// </summary>
        /// <param name="reference">The updated file reference.</param>
        /// <param name="status">The update status of the reference.</param>
        /// <param name="description">The description of the status, if the status is anything other than OK, the description
        /// should describe the status in detail.</param>
        /// <param name="exception">The exception, if the status is anything other than OK, an exception generally describes
        /// the status or problem in detail.</param>
        public UpdatedFileReference(
            FileReference reference,
            JALVIREXTypes.FileState status,
            System.String description,
            System.Exception exception
        )
        {
            _reference = reference;
            _status = status;
            _description = description;
            _exception = exception;
        }

        /// <summary>
        /// The updated file reference.
        /// </summary>
        public FileReference Reference { get { return _reference; } }

        /// <summary>
        /// The update status of the reference.
        /// </summary>
        public JALVIREXTypes.FileState Status { get { return _status; } }

        /// <summary>
        /// The description of the status, if the status is anything other than OK, the description should describe the status
        /// in detail.
        /// </summary>
        public System.String Description { get { return _description; } }

        /// <summary>
        /// The exception, if the status is anything other than OK, an exception generally describes the status or problem in
        /// detail.
        /// </summary>
        public System.Exception Exception { get { return _exception; } }

        JALVIREX.AddIns.Contracts.IFileReference JALVIREX.AddIns.Contracts.IUpdatedFileReference.Reference => this.Reference;
        JALVIREX.AddIns.Contracts.FileState JALVIREX.AddIns.Contracts.IUpdatedFileReference.Status => this.Status.ConvertFileStateToContract();
    }

    /// <summary>
    /// The results of updating references. The result can contain a list of updated references, a list of server
    /// property results, and any exceptions that shuold be reported.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.SerializableAttribute()]
    public struct UpdateReferencesResult : JALVIREX.AddIns.Contracts.IUpdateReferencesResult
    {
        private UpdatedFileReference[] _updatedReferences;
        private ProviderPropertyResult[] _resultProperties;
        private System.Exception _exception;

        System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> JALVIREX.AddIns.Contracts.IUpdateReferencesResult.ResultProperties => this.ResultProperties.ConvertMafCollectionToContract<ProviderPropertyResult, JALVIREX.AddIns.Contracts.IProviderPropertyResult>();
        System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IUpdatedFileReference> JALVIREX.AddIns.Contracts.IUpdateReferencesResult.UpdatedReferences => this.UpdatedReferences.ConvertMafCollectionToContract<UpdatedFileReference, JALVIREX.AddIns.Contracts.IUpdatedFileReference>();

        /// <summary>
        /// UpdateReferencesResult constructor.
        /// </summary>
        /// <param name="updatedReferences">An array of updated file references.</param>
        /// <param name="resultProperties">A array of result properties.</param>
        /// <param name="exception">The exception.</param>
        public UpdateReferencesResult(
            UpdatedFileReference[] updatedReferences,
            ProviderPropertyResult[] resultProperties,
            System.Exception exception
        )
        {
            _updatedReferences = updatedReferences;
            _resultProperties = resultProperties;
            _exception = exception;
        }

        /// <summary>
        /// An array of updated file references.
        /// </summary>
        public UpdatedFileReference[] UpdatedReferences { get { return _updatedReferences; } }

        /// <summary>
        /// A array of result properties.
        /// </summary>
        public ProviderPropertyResult[] ResultProperties { get { return _resultProperties; } }

        /// <summary>
        /// The exception.
        /// </summary>
        public System.Exception Exception { get { return _exception; } }
    }
}
