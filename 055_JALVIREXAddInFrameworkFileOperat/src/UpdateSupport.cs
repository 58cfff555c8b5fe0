/*
 * Two-valued flag stored in FileReference.UpdateSupportType.
 */
namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts{
    public enum UpdateSupport {
        False,
        True
    }
}
