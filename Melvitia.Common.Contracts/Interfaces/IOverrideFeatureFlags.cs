namespace Melvitia.Common.Contracts.Interfaces;

public interface IOverrideFeatureFlags
{
    T? GetFeatureFlag<T>(string name) where T : struct;

    T? GetRegistryFeatureFlag<T>(string name) where T : struct;
}
