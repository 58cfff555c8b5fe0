namespace Melvitia.Common.Contracts.Interfaces;

public interface IFactoryCapabilities
{
    bool AppearInConnectToMenu { get; }

    bool UseCustomTrayMenus { get; }

    bool UsesSingleSignOn { get; }

    bool SupportsFixedDrives { get; }
}
