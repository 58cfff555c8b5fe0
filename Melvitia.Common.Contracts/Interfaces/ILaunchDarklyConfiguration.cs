namespace Melvitia.Common.Contracts.Interfaces;

public interface ILaunchDarklyConfiguration
{
    string LaunchDarklyKey { get; }
}
