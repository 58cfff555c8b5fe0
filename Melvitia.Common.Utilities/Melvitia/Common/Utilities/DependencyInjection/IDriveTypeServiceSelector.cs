namespace Melvitia.Common.Utilities.DependencyInjection;

public interface IDriveTypeServiceSelector<out TService>
{
    TService Select(string key);
}
