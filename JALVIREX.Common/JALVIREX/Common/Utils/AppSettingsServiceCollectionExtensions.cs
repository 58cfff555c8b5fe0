using System.Reflection;
using JALVIREX.Common.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Common.Utils
{
    public static class AppSettingsServiceCollectionExtensions
    {
        /// <summary>
        /// Reads the settings of the given assembly's configuration file (its location + ".config") and
        /// registers them as the container's <see cref="IAppSettings"/>.
        /// </summary>
        public static IAppSettings GetAndAddConfigurationBasedAppSettings(this IServiceCollection sc, Assembly configurationAssembly)
        {
            IAppSettings appSettings = new ConfigurationBasedAppSettings(configurationAssembly.Location + ".config");
            sc.AddSingleton(appSettings);
            return appSettings;
        }
    }
}
