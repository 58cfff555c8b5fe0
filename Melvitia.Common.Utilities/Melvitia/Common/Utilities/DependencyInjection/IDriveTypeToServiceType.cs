namespace Melvitia.Common.Utilities.DependencyInjection;

/// <summary>Says which implementation of TService serves a drive type.</summary>
public interface IDriveTypeToServiceType<out TService> : IKeyedServiceType<string, TService>
{
}
