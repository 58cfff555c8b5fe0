/*
 * Reads the references of an Inventor drawing named by an xref through the shared Inventor file
 * reference service. It then re-wraps each one as an IFileReference with a prefixed id and full
 * update support. The lookup runs inside a path environment scope that is opened and closed around
 * that single call. The file at the xref path is deleted afterwards, whatever the outcome.
 */
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.DbxUtils.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal interface IInventorXrefDumperFileReferenceService
{
    ReferencesAndProperties GetReferences(global::AutoCAD.XrefDumper.IXrefInfo xref, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager);
}

internal sealed class InventorXrefDumperFileReferenceService : IInventorXrefDumperFileReferenceService
{
    private IFileReferenceServiceSingleton _inventorFileReferenceSingleton;
    private IPathEnvironmentScope          _pathEnvironmentScope;
    private JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory _typesFactory;

    public InventorXrefDumperFileReferenceService(IFileReferenceServiceSingleton inventorFileReferenceSingleton,
                                                  IPathEnvironmentScope          pathEnvironmentScope,
                                                  JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory typesFactory)
    {
        _inventorFileReferenceSingleton = inventorFileReferenceSingleton;
        _pathEnvironmentScope           = pathEnvironmentScope;
        _typesFactory                   = typesFactory;
    }

    private IFileReferenceService InventorFileReferenceService => _inventorFileReferenceSingleton.GetInstance();

    public ReferencesAndProperties GetReferences(global::AutoCAD.XrefDumper.IXrefInfo xref,
        JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        var fileName = xref.Path;

        // The using block disposes TempFile even when the lookup or the projection throws, so the
        // file at xref.Path is removed before the exception reaches the caller.
        using (new TempFile(fileName))
        {
            var idwFile = _typesFactory.CreateSourceFile(fileName);
            var result  = GetInventorReferences(idwFile, providerPropertyManager);

            // The projection runs immediately because the ReferencesAndProperties constructor
            // copies the sequence into a list, which happens before the file is deleted. Each
            // inner RefId gets the fixed prefix, so inner id 7 becomes "SYN_INV:IDW:7".
            // UpdateSupport is set to True whatever the inner reference said, and the result's
            // properties pass through unchanged.
            var referencesAndProperties = new ReferencesAndProperties(result.References.Select(reference => _typesFactory.CreateFileReference(
                refId: $"SYN_INV:IDW:{reference.RefId}",
                path: reference.Path,
                storedPath: reference.StoredPath,
                updateSupportType: JALVIREX.AddIns.Contracts.UpdateSupport.True,
                metadata: reference.Metadata)), result.ResultProperties);
            return referencesAndProperties;
        }

        JALVIREX.AddIns.Contracts.IGetReferencesResult GetInventorReferences(JALVIREX.AddIns.Contracts.ISourceFile idwFile, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
        {
            // The scope is disposed as soon as GetReferences returns, so whatever it sets up
            // covers only this one call.
            using (_pathEnvironmentScope.BeginScope())
            {
                return InventorFileReferenceService.GetReferences(idwFile, providerPropertyManager);
            }
        }
    }

    private class TempFile : IDisposable
    {
        private readonly string _fileName;

        public TempFile(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Deletes only a non-empty path that currently exists. Every exception from the check or
        /// the delete is swallowed, so cleanup never replaces the result or the original error.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }
            }
            catch (Exception)
            {
                // Ignore cleanup errors
            }
        }
    }
}
