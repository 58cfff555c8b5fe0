/*
 * Supplies an IFrameworkCache<T> for whatever item type T the caller requests.
 */
namespace JALVIREX.Core.Caching
{
    internal interface ICacheInstanceProvider
    {
        IFrameworkCache<T> GetInstance<T>();
    }
}
