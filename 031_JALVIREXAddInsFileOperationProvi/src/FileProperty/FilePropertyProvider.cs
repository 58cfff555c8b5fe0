/*
 * Answers file-property requests through the injected types factory without opening the file.
 * GetFileProperties returns empty lists marked Processed. UpdateFileProperties always returns an
 * empty result marked ProcessedWithErrors that carries a NotSupportedException. The provider id
 * comes from the injected identity, and no custom display-name manager, block property or
 * thumbnail is offered.
 */
namespace JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty
{
  using System;
  using System.Collections.Generic;
  using System.Resources;
  using JALVIREX.AddIns.Contracts;
  using JALVIREX.Providers.Contracts;
  using JALVIREX.Providers.Contracts.SDK;
  using JALVIREX.SDK.Common;

  public class FilePropertyProvider : IFilePropertyProvider
  {
    private readonly IProviderIdentity _providerIdentity;
    private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;

    public FilePropertyProvider(IProviderIdentity providerIdentity, IFileOperationProviderTypesFactory fileOperationProviderTypesFactory)
    {
      this._providerIdentity = providerIdentity;
      this._fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
    }

    public bool SupportsFilePropertiesUpdates => true;

    public bool SupportsBlockProperty => false;

    public string ProviderId => this._providerIdentity.ProviderIdString;

    public ResourceManager GetCustomDisplayNameManager()
    {
      return null;
    }

    public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
    {
      try
      {
        // Both lists stay empty, and the file, property manager and configuration are never read.
        var fileProperties = new List<IFileProperty>();
        var providerPropertyResults = new List<IProviderPropertyResult>();
        
        return this._fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(fileProperties.ToArray(),
          providerPropertyResults.ToArray(), ProcessedStatus.Processed, null);
      }
      catch (Exception e)
      {
        // The exception is handed back inside the result instead of being thrown to the caller.
        return this._fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(Array.Empty<IFileProperty>(),
          Array.Empty<IProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, e);
      }
    }

    public IUpdateFilePropertiesResult UpdateFileProperties(
      ISourceFile file,
      IEnumerable<IFileProperty> fileProperties,
      IProviderPropertyManager propertyManager,
      IFilePropertyCfgMgr filePropertyConfiguration)
    {
      // Nothing is written to the file; the caller gets no updated properties and the error flag.
      return this._fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(Array.Empty<IUpdatedFileProperty>(),
        Array.Empty<IProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, new NotSupportedException());
    }

    public byte[] GetThumbnailPropertyValueFromFile(string fileName)
    {
      // Null means no thumbnail is provided for any file name.
      return null;
    }
  }
}
