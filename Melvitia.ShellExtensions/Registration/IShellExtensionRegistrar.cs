namespace Melvitia.ShellExtensions.Registration;

/// <summary>
/// Registers the product's COM shell extensions for the current user.
/// </summary>
public interface IShellExtensionRegistrar
{
    void RegisterAll();
}
