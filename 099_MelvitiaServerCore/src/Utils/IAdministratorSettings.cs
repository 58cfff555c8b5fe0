namespace Melvitia.Server.Core.Utils
{
    /// <summary>Administrator overrides of the product's settings.</summary>
    public interface IAdministratorSettings
    {
        string AdminOverrideWorkspaceLocation { get; }

        ConfigurationSettings.RegistryHiveType AdminOverrideWorkspaceLocationType { get; }

        bool EnableProjectSubscriptionImport { get; }
    }
}
