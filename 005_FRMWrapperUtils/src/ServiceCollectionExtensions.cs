namespace FRMWrapperUtils
{
    using System;
    using System.IO;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.DependencyInjection.Extensions;
    using FRMWrapperUtils.Contracts;

    public static class ServiceCollectionExtensions
    {
        public static void AddFRMWrapperUtils(this IServiceCollection sc)
        {
            // TryAdd leaves alone any factory registered earlier.
            sc.TryAddSingleton<IFrmWrapperUtilsFactory, FrmWrapperUtilsFactory>();
        }

        /// <summary>
        /// Initializes UTx module early to avoid COM exceptions when executable is started from command line and Inventor is already actively loaded.
        /// This method should be called from the main executable before any wrapper operations.
        /// </summary>
        /// <param name="utxDirectory">Full directory path performing utx.dll location (optional).</param>
        /// <returns>An IDisposable object that manages the Utx module's lifetime.</returns>
        public static IDisposable InitializeUtxEarly(string utxDirectory = null)
        {
            // The returned object must stay alive while wrapper work runs, because disposing it
            // unloads the module.
            return new ScopedUtxInitializer(ResolveUtxDirectory(utxDirectory));
        }

        private static String ResolveUtxDirectory(string utxDirectory)
        {
            if (string.IsNullOrWhiteSpace(utxDirectory))
            {
                // Falls back to this assembly's folder, then the current directory.
                return Path.GetDirectoryName(typeof(ScopedUtxInitializer).Assembly.Location)
                       ?? Environment.CurrentDirectory
                       ?? ".";
            }

            return utxDirectory;
        }
    }
}
