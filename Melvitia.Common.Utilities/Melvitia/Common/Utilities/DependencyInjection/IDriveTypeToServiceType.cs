namespace Melvitia.Common.Utilities.DependencyInjection;

/// <summary>Says which implementation of TService serves a drive type.</summary>
public interface IDriveTypeToServiceType<TService> : IKeyedServiceType<string, TService>
{
}
