// Stand-in for the document manager interop interface SwDMExternalReferenceOption2.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMExternalReferenceOption2 : SwDMExternalReferenceOption
    {
        SwDMSearchOption SearchOption { get; set; }
        bool NeedSuppress { get; set; }
        string Configuration { get; set; }
        object ExternalReferences { get; }
        object ReferencedConfigurations { get; }
        object IDs { get; }
        int BrokenStatus { get; }
        bool ReferencedFeatures(out object featureNames, out object featureTypes);
    }
}
