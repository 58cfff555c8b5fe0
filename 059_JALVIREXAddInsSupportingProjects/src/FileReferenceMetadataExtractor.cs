/*
 * Supplies metadata for an xref and decides whether its path can be updated, using only fields of
 * the xref itself.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal interface IFileReferenceMetadataExtractor
{
    IDictionary<string, string> ExtractMetadata(IXrefInfo xrefInfo);
    bool IsUpdateSupported(IXrefInfo xrefInfo);
}

internal sealed class FileReferenceMetadataExtractor : IFileReferenceMetadataExtractor
{
    public IDictionary<string, string> ExtractMetadata(IXrefInfo xrefInfo)
    {
        var metadata = new Dictionary<string, string>();

        // When IsOverlay is null, no key is written and the dictionary comes back empty rather
        // than null. Otherwise the value is the bool's text, such as "True".
        if (xrefInfo.IsOverlay.HasValue)
        {
            metadata["IsOverlay"] = xrefInfo.IsOverlay.Value.ToString();
        }

        return metadata;
    }

    public bool IsUpdateSupported(IXrefInfo xrefInfo)
    {
        // Seven types report true. Any other type, such as Font or PlotConfig, falls to the
        // default arm and reports false.
        return xrefInfo.Type switch
        {
            XrefType.Dwg => true,
            XrefType.Image => true,
            XrefType.Dwf => true,
            XrefType.Dgn => true,
            XrefType.Pdf => true,
            XrefType.Drawing => true,
            XrefType.Model => true,
            _ => false
        };
    }
}
