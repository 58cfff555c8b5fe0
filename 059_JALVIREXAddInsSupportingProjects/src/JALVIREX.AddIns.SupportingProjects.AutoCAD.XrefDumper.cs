/*
 * Collects a drawing's external references by running the xref dumper, filtering the results by
 * type, and splitting them into two paths. Xrefs with an id become AutoCAD references through the
 * reference factory, and xrefs without one go to the Inventor service. Both halves are merged into
 * one ReferencesAndProperties accumulator, AutoCAD references first, and returned as a single
 * result. Any exception along the way becomes a failed result carrying that exception instead of
 * propagating.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using AutoCAD.XrefDumper;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.DbxUtils.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.SDK.Common;
using IFileReference = JALVIREX.AddIns.Contracts.IFileReference;
using IGetReferencesResult = JALVIREX.AddIns.Contracts.IGetReferencesResult;
using IProviderPropertyManager = JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager;
using IUpdateReferencesResult = JALVIREX.AddIns.Contracts.IUpdateReferencesResult;
using IUpdatedFileReference = JALVIREX.AddIns.Contracts.IUpdatedFileReference;
using UpdateSupport = JALVIREX.AddIns.Contracts.UpdateSupport;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal sealed class AutoCADXrefDumperFileReferenceProvider : IXrefDumperFileReferenceProvider
{
    private global::AutoCAD.XrefDumper.IXrefDumper                   _dumper;
    private IXrefFileReferenceFactory                                _referenceFactory;
    private IXrefTypeFilter                                          _typeFilter;
    private IInventorXrefDumperFileReferenceService                  _inventorService;
    private JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory _typesFactory;

    public AutoCADXrefDumperFileReferenceProvider(global::AutoCAD.XrefDumper.IXrefDumper dumper,
        IXrefFileReferenceFactory                                                        xrefFileReferenceFactory,
        IXrefTypeFilter                                                                  xrefTypeFilter,
        IInventorXrefDumperFileReferenceService                                          inventorXrefDumperFileReferenceService,
        JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory                       typesFactory)
    {
        _dumper              = dumper;
        _referenceFactory    = xrefFileReferenceFactory;
        _typeFilter          = xrefTypeFilter;
        _inventorService     = inventorXrefDumperFileReferenceService;
        _typesFactory        = typesFactory;
    }

    public bool SupportsReferenceUpdates => false;

    public JALVIREX.AddIns.Contracts.IGetReferencesResult GetReferences(JALVIREX.AddIns.Contracts.ISourceFile file, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // This is the split key: a null XrefId sends the xref to the Inventor path. An empty but
        // non-null id still counts as AutoCAD, and the reference factory later throws on it.
        bool IsAcadReference(IXrefInfo xref)
        {
            return xref.XrefId != null;
        }

        try
        {
            // ToBlockingEnumerable blocks the calling thread while the async stream is consumed.
            // The type filter runs on each xref as it arrives, and ToLookup materializes
            // everything before either path starts.
            var filteredXrefs = _dumper.GetXrefsAsync(file.FileName)
                                       .ToBlockingEnumerable()
                                       .Where(xref => _typeFilter.Filter(xref, providerPropertyManager))
                                       .ToLookup(IsAcadReference);

            // Indexing a lookup with a missing key yields an empty sequence. A drawing with no
            // AutoCAD xrefs therefore gives an empty list here, not an error.
            var acadXrefs = filteredXrefs[true].ToList();

            var invXrefs = filteredXrefs[false].ToList();

            var result = new ReferencesAndProperties();

            var acadResult = CreateAcadReferencesAndProperties(acadXrefs, providerPropertyManager);

            result.Add(acadResult);

            var inventorResult = CreateInventorReferencesAndProperties(invXrefs, providerPropertyManager);

            result.Add(inventorResult);

            // The success result carries a null exception and a true flag. Only the catch below
            // reports false, with null references and properties.
            return _typesFactory.CreateGetReferencesResult(result.References, result.Properties, null, true);
        }
        catch (Exception e)
        {
            return _typesFactory.CreateGetReferencesResult(null, null, e, false);
        }
    }

    private ReferencesAndProperties CreateInventorReferencesAndProperties(List<IXrefInfo> invXrefs, IProviderPropertyManager providerPropertyManager)
    {
        var result = new ReferencesAndProperties();

        // ToList forces every Inventor lookup to run, in the dumper's output order, before
        // anything is merged. Each lookup also deletes the file at that xref's path.
        foreach (var gr in invXrefs.Select(xref => _inventorService.GetReferences(xref, providerPropertyManager)).ToList())
        {
            result.Add(gr);
        }

        return result;
    }

    private ReferencesAndProperties CreateAcadReferencesAndProperties(List<IXrefInfo> acadXrefs, IProviderPropertyManager providerPropertyManager)
    {
        // The constructor copies the projection into a list, so the factory runs here. An
        // ArgumentException for a missing id or path escapes to GetReferences and fails the whole
        // result.
        return new ReferencesAndProperties(acadXrefs
            .Select(xref => _referenceFactory.CreateFileReference(xref, providerPropertyManager)));
    }

    public JALVIREX.AddIns.Contracts.IUpdateReferencesResult UpdateReferences(JALVIREX.AddIns.Contracts.ISourceFile file, IEnumerable<JALVIREX.AddIns.Contracts.IFileReferenceIn> references,
        JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        var exception = new NotImplementedException();

        return _typesFactory.CreateUpdateReferencesResult(Array.Empty<IUpdatedFileReference>(), Array.Empty<JALVIREX.AddIns.Contracts.IProviderPropertyResult>(), exception);
    }
}

/// <summary>
/// Mutable accumulator of references and property results. It starts from copies of the given
/// sequences and grows only through Add.
/// </summary>
internal sealed class ReferencesAndProperties
{
    private readonly List<JALVIREX.AddIns.Contracts.IFileReference>        _references;
    private readonly List<JALVIREX.AddIns.Contracts.IProviderPropertyResult> _properties;

    /// <summary>
    /// Either argument may be null or omitted and then becomes an empty list, so References and
    /// Properties never return null.
    /// </summary>
    public ReferencesAndProperties(IEnumerable<JALVIREX.AddIns.Contracts.IFileReference> references = null, IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> properties = null)
    {
        _references = references?.ToList() ?? new List<JALVIREX.AddIns.Contracts.IFileReference>();
        _properties = properties?.ToList() ?? new List<JALVIREX.AddIns.Contracts.IProviderPropertyResult>();
    }

    public IEnumerable<JALVIREX.AddIns.Contracts.IFileReference>        References => _references;
    public IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> Properties => _properties;

    /// <summary>
    /// Appends the other instance's two lists onto this one, keeping their order and leaving the
    /// argument unchanged.
    /// </summary>
    public void Add(ReferencesAndProperties referencesAndProperties)
    {
        _references.AddRange(referencesAndProperties._references);
        _properties.AddRange(referencesAndProperties._properties);
    }
}
