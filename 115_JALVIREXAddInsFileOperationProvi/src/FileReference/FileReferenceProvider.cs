namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM.FileReference
{
    /// <summary>
    /// The FeatureCAM file reference service: the project file's toolpath (.fmp) reference, as read and updated by the FeatureCAM provider's reference logic.
    /// </summary>
    public class FileReferenceProvider : global::FeatureCAMProvider.FileReferenceProvider
    {
    }
}
