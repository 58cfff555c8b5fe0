using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    /// <summary>
    /// Hands out the one property service, brought up to date with the given property manager.
    /// </summary>
    public interface IFilePropertyServiceSingleton
    {
        IFilePropertyService GetInstance(IProviderPropertyManager propertyManagerInstance);
    }
}
