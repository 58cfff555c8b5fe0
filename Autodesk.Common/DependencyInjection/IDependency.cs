namespace Autodesk.Common.DependencyInjection;

/// <summary>Marks an interface as a service that the dependency-injection container provides.</summary>
public interface IDependency
{
}
