namespace Melvitia.ShellExtensions.Registration;

/// <summary>
/// Removes the product's COM shell extensions that <see cref="IShellExtensionRegistrar"/> registered.
/// </summary>
public interface IShellExtensionUnregistrar
{
    void UnregisterAll();
}
