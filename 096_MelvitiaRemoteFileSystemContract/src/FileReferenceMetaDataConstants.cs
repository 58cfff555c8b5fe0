/*
 * Holds string keys used to name file-reference metadata properties.
 */
namespace Melvitia.RemoteFileSystem.Contracts
{
    public static class FileReferenceMetaDataConstants
    {
        public static readonly string ReferenceIdProp = "referenceId";
        public static readonly string IsDrawingReferenceProp = "IsDrawingReference";
    }
}
