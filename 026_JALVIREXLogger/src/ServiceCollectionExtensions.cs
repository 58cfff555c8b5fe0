using JALVIREX.Common.Contracts;
using JALVIREX.Core.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Microsoft DependencyInjection Service collection extensions.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the logger.
        /// </summary>
        /// <param name="sc">The Microsoft IServiceCollection.</param>
        public static void AddLogger(this IServiceCollection sc)
        {
            // Both loggers are singletons; the rolling logger uses the static rolling log whether
            // or not it has been configured.
            sc.AddSingleton(typeof(ILogger), typeof(JalvirexRollingLogger));
            // This registers the real shared-library logger; the no-op logger must be registered
            // separately where logging is not wanted.
            sc.AddSingleton(typeof(IDataManagementLogger), typeof(DataManagementLogger));
        }
    }
}
