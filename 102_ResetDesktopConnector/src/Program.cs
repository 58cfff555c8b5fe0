/*
 * Builds a dependency-injection container in which every service is a singleton, resolves the
 * console program from it, and returns the awaited Result cast to int as the process exit code.
 * Main disposes the provider once the run has finished. That also disposes the singletons the
 * provider created that implement IDisposable, such as the console program, which removes its
 * event handlers.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Logging;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Common.Utilities.Win32;
using Melvitia.Common.Windows;
using Melvitia.Common.Windows.Utilities.Reset.ExtensionMethods;
using Melvitia.AlphaIO;
using Microsoft.Extensions.DependencyInjection;
using ResetDesktopConnector.IO;
using ResetDesktopConnector.Reset;
using ResetDesktopConnector.Utils;

namespace ResetDesktopConnector
{
    internal static class Program
    {
        [STAThread]
        private static async Task<int> Main(string[] args)
        {
            // The using declaration keeps the provider alive until Main returns, which is after
            // RunAsync has completed.
            using var serviceProvider = RegisterDependencies();
            return (int)await CreateConsoleProgram(serviceProvider).RunAsync(args).ConfigureAwait(false);
        }

        internal static IConsoleProgram CreateConsoleProgram(IServiceProvider serviceProvider)
        {
            // GetRequiredService throws when IConsoleProgram is not registered, rather than
            // returning null, and resolving it builds the console program together with all of its
            // constructor dependencies.
            return serviceProvider.GetRequiredService<IConsoleProgram>();
        }

        internal static ServiceProvider RegisterDependencies()
        {
            var serviceDescriptors = new ServiceCollection();

            serviceDescriptors.AddSingleton<IConsole, ConsoleImplementation>();
            serviceDescriptors.AddSingleton<IConsoleProgramOptions, ConsoleProgramOptions>();
            serviceDescriptors.AddSingleton<IAppSettings, AppSettings>();
            serviceDescriptors.AddSingleton<IUserInput, UserInput>();
            serviceDescriptors.AddSingleton<IConsoleProgram, ConsoleProgram>();
            serviceDescriptors.AddSingleton<IResetUtilityProcessUtils, ResetUtilityProcessUtils>();
            serviceDescriptors.AddSingleton<IArgParser, ArgParser>();
            serviceDescriptors.AddSingleton<IHelpLauncher, HelpLauncher>();
            serviceDescriptors.AddSingleton<IResetLogic, ResetLogic>();
            serviceDescriptors.AddSingleton<IResetMessaging, ResetMessaging>();
            serviceDescriptors.AddSingleton<Autodesk.Common.Logging.ILogger, EmptyLogger>();
            serviceDescriptors.AddSingleton<Autodesk.Common.IO.IFileSystem, AlphaIOFileSystem>();
            serviceDescriptors.AddSingleton<Melvitia.Common.Contracts.Interfaces.IFileSystem, FileSystem>();
            serviceDescriptors.AddSingleton<IFileSystemUtils, FileSystemUtils>();
            serviceDescriptors.AddSingleton<IDirectory, Autodesk.Common.IO.Implementation.Directory>();
            serviceDescriptors.AddSingleton<IStorageProvider, StorageProvider>();
            serviceDescriptors.AddSingleton<IMelvitiaRegistry, MelvitiaRegistry>();
            serviceDescriptors.AddSingleton<IWindowsProductProcessUtils, WindowsProductProcessUtils>();
            serviceDescriptors.AddSingleton<IProcessMethods, ProcessMethods>();
            serviceDescriptors.AddSingleton<INativeProcessMethods, NativeProcessMethods>();

            serviceDescriptors.AddResetServiceCollection();
            // This is registered after AddResetServiceCollection. When one service type has
            // several registrations, the container resolves the last one, so this registration
            // takes effect if the extension also adds one for the same interface.
            serviceDescriptors.AddSingleton<IMelvitiaSyncRoot, MelvitiaSyncRoot>();

            return serviceDescriptors.BuildServiceProvider();
        }
    }
}
