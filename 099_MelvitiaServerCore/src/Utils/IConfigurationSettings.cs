namespace Melvitia.Server.Core.Utils
{
    public interface IConfigurationSettings
    {
        bool EnsureExternalProcessAllowed { get; }
    }
}
