// ReSharper disable RedundantUsingDirective
namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.References
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using JALVIREX.AddIns.Contracts;

    #region Types

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct FileReferenceIn : IFileReferenceIn
    {
        #region Fields

        private string _refId;
        private string _path;
        private Guid? _providerId;

        #endregion

        #region Constructors and Destructors

        public static FileReferenceIn[] Cast(IEnumerable<IFileReferenceIn> references)
            => references.Select(Cast).ToArray();

        private static FileReferenceIn Cast(IFileReferenceIn r) => (FileReferenceIn)r;

        public FileReferenceIn(string refId, string path, Guid? providerId)
        {
            _refId = refId;
            _path = path;
            _providerId = providerId;
        }

        #endregion

        #region Properties

        public string RefId
        {
            get { return _refId; }
        }

        public string Path
        {
            get { return _path; }
        }

        public Guid? ProviderId
        {
            get { return _providerId; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct UpdatedFileReference : IUpdatedFileReference
    {
        #region Fields

        private FileReference _reference;
        private FileState _status;
        private string _description;
        private Exception _exception;

        #endregion

        #region Constructors and Destructors

        public UpdatedFileReference(FileReference reference, FileState status, string description, Exception exception)
        {
            _reference = reference;
            _status = status;
            _description = description;
            _exception = exception;
        }

        #endregion

        #region Properties

        public FileReference Reference
        {
            get { return _reference; }
        }

        public FileState Status
        {
            get { return _status; }
        }

        public string Description
        {
            get { return _description; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        IFileReference IUpdatedFileReference.Reference => Reference;

        FileState IUpdatedFileReference.Status => Status;

        public static IEnumerable<IUpdatedFileReference> Convert(IEnumerable<UpdatedFileReference> results)
        {
            return results?.Select(Convert).ToList() ?? Enumerable.Empty<IUpdatedFileReference>();
        }

        private static IUpdatedFileReference Convert(UpdatedFileReference r) => r;

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct FileReference : IFileReference
    {
        #region Fields

        private string _refId;
        private string _path;
        private string _storedPath;
        private UpdateSupport _updateSupportType;
        private IDictionary<string, string> _metadata;

        #endregion

        #region Constructors and Destructors

        UpdateSupport IFileReference.UpdateSupportType => UpdateSupportType;

        public static IEnumerable<IFileReference> Convert(IEnumerable<FileReference> references)
        {
            return references?.Select(Convert).ToList() ?? Enumerable.Empty<IFileReference>();
        }

        private static IFileReference Convert(FileReference r) => r;

        public FileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata)
        {
            _refId = refId;
            _path = path;
            _storedPath = storedPath;
            _updateSupportType = updateSupportType;
            _metadata = metadata;
        }

        #endregion

        #region Properties

        public string RefId
        {
            get { return _refId; }
        }

        public string Path
        {
            get { return _path; }
        }

        public string StoredPath
        {
            get { return _storedPath; }
        }

        public IDictionary<string, string> Metadata
        {
            get { return _metadata; }
        }

        public UpdateSupport UpdateSupportType
        {
            get { return _updateSupportType; }
            set { _updateSupportType = value; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct GetReferencesResult : IGetReferencesResult
    {
        #region Fields

        private FileReference[] _references;
        private ProviderPropertyResult[] _resultProperties;
        private Exception _exception;
        private bool _isCacheable;

        #endregion

        #region Constructors and Destructors

        IEnumerable<IFileReference> IGetReferencesResult.References => FileReference.Convert(References);

        IEnumerable<IProviderPropertyResult> IGetReferencesResult.ResultProperties
            => ProviderPropertyResult.Convert(ResultProperties);

        public GetReferencesResult(FileReference[] references, ProviderPropertyResult[] resultProperties, Exception exception, bool isCacheable)
        {
            _references = references;
            _resultProperties = resultProperties;
            _exception = exception;
            _isCacheable = isCacheable;
        }

        #endregion

        #region Properties

        public ProviderPropertyResult[] ResultProperties
        {
            get { return _resultProperties; }
        }

        public FileReference[] References
        {
            get { return _references; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public bool IsCacheable
        {
            get { return _isCacheable; }
        }

        #endregion
    }
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct UpdateReferencesResult : IUpdateReferencesResult
    {
        #region Fields

        private UpdatedFileReference[] _updatedReferences;
        private ProviderPropertyResult[] _resultProperties;
        private Exception _exception;

        #endregion

        #region Constructors and Destructors

        public UpdateReferencesResult(UpdatedFileReference[] updatedReferences, ProviderPropertyResult[] resultProperties, Exception exception)
        {
            _updatedReferences = updatedReferences;
            _resultProperties = resultProperties;
            _exception = exception;
        }

        #endregion

        #region Properties

        public UpdatedFileReference[] UpdatedReferences
        {
            get { return _updatedReferences; }
        }

        public ProviderPropertyResult[] ResultProperties
        {
            get { return _resultProperties; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        IEnumerable<IProviderPropertyResult> IUpdateReferencesResult.ResultProperties
            => ProviderPropertyResult.Convert(ResultProperties);

        IEnumerable<IUpdatedFileReference> IUpdateReferencesResult.UpdatedReferences
            => UpdatedFileReference.Convert(UpdatedReferences);

        #endregion
    }

    #endregion
}
