using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    /// <summary>
    /// Hands out the one reference service, brought up to date with the given property manager.
    /// </summary>
    public interface IFileReferenceServiceSingleton
    {
        IFileReferenceService GetInstance(IProviderPropertyManager providerPropertyManager);
    }
}
