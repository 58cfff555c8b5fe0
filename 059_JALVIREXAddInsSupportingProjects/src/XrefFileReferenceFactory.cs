/*
 * Builds the IFileReference for an AutoCAD xref. It validates the xref's id and path, asks the
 * metadata extractor whether the reference can be updated, and attaches metadata only when the
 * settings ask for it.
 */
using AutoCAD.XrefDumper;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal interface IXrefFileReferenceFactory
{
    JALVIREX.AddIns.Contracts.IFileReference CreateFileReference(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager);
}

internal sealed class XrefFileReferenceFactory : IXrefFileReferenceFactory
{
    private IFileReferenceMetadataExtractor _metadataExtractor;
    private IDependencySettingsFactory      _dependencySettingsFactory;
    private JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory _typesFactory;

    public XrefFileReferenceFactory(IFileReferenceMetadataExtractor metadataExtractor, IDependencySettingsFactory dependencySettingsFactory, JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory typesFactory)
    {
        _metadataExtractor         = metadataExtractor;
        _dependencySettingsFactory = dependencySettingsFactory;
        _typesFactory              = typesFactory;
    }

    public JALVIREX.AddIns.Contracts.IFileReference CreateFileReference(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        var refId      = xrefInfo.XrefId;
        var path       = xrefInfo.Path;

        // Either check throws an ArgumentException, which the provider's GetReferences turns into
        // a failed result for the whole drawing.
        if (string.IsNullOrEmpty(refId))
        {
            throw new ArgumentException("XrefInfo has null or empty XrefId");
        }

        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException("XrefInfo has null or empty Path");
        }

        var updateSupport = _metadataExtractor.IsUpdateSupported(xrefInfo);

        // Settings are built only after validation, so an invalid xref never reads properties.
        // When IncludeReferenceMetadata is off, metadata stays null rather than an empty
        // dictionary.
        var dependencySettings = _dependencySettingsFactory.CreateDependencySettings(providerPropertyManager);
        IDictionary<string, string> metadata = null;

        if (dependencySettings.IncludeReferenceMetadata)
        {
            metadata = _metadataExtractor.ExtractMetadata(xrefInfo);
        }

        // The stored path is the same as the path. For example, a Dwg xref with id "A1" and
        // metadata off becomes a reference with UpdateSupport.True and null metadata, while a Font
        // xref would get UpdateSupport.False.
        return _typesFactory.CreateFileReference(refId: refId,
            path: path,
            storedPath: path,
            updateSupportType: updateSupport ? JALVIREX.AddIns.Contracts.UpdateSupport.True : JALVIREX.AddIns.Contracts.UpdateSupport.False,
            metadata: metadata);
    }
}
