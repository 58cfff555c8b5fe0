/*
 * Creates a new file reference manager on every call; no instance is cached or shared.
 */
namespace FRMWrapperUtils
{
    using FRMWrapperUtils.Contracts;

    internal sealed class FrmWrapperUtilsFactory : IFrmWrapperUtilsFactory
    {
        public IFileReferenceMgr CreateFileReferenceManager()
        {
            return new FileReferenceMgr();
        }
    }
}
