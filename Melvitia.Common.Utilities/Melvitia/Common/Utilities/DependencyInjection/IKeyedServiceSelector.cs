namespace Melvitia.Common.Utilities.DependencyInjection;

public interface IKeyedServiceSelector<in TKey, out TService>
{
    TService Select(TKey key);
}
