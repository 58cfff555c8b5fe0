using JALVIREX.Core.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace JALVIREX.Core
{
    /// <summary>
    /// This (obsolete) static component provides global static access to framework dependencies
    /// for use by legacy code elements that cannot (or will not) undergo restructuring.
    /// </summary>
    /// <remarks>
    /// This static component is provided for compatibility with legacy code elements.
    /// It may be removed at any arbitrary point in the future and should be treated as deprecated.
    /// </remarks>
    public static class CoreDependenciesStatic
    {
        /// <summary>Message relayed if a service is requested before initialization.</summary>
        private static readonly string _initializeDependenciesMessage =
            "CoreDependenciesStatic not initialized.  Call InitializeDependencies first.";

        /// <summary>Stores and provides access to an instance of the public core dependencies</summary>
        private static ICoreDependencies _coreDependencies = null;

        /// <summary>Stores and provides access to an instance of the internal core dependencies</summary>
        private static ICoreDependenciesInternal _coreDependenciesInternal = null;

        /// <summary>
        /// Provides access to the public core dependencies for legacy code elements
        /// that cannot (or will not) undergo restructuring.
        /// </summary>
        internal static ICoreDependencies CoreDependencies
        {
            // Every access before InitializeDependencies throws, so legacy callers must not touch
            // this during static construction that runs ahead of startup.
            get
            {
                if (_coreDependencies == null)
                    throw new InvalidOperationException(_initializeDependenciesMessage);
                return _coreDependencies;
            }
        }

        /// <summary>
        /// Provides access to the internal core dependencies for legacy code elements
        /// that cannot (or will not) undergo restructuring.
        /// </summary>
        internal static ICoreDependenciesInternal CoreDependenciesInternal
        {
            get
            {
                if (_coreDependenciesInternal == null)
                    throw new InvalidOperationException(_initializeDependenciesMessage);
                return _coreDependenciesInternal;
            }
        }

        /// <summary>
        /// Sets the framework's internal service provider to a specific instance.
        /// </summary>
        /// <param name="serviceProvider">An instance of an <see cref="IServiceProvider"/> that mediates all framework services.</param>
        /// <remarks>
        /// This method provides a framework-required setter for an internal service provider.
        /// Framework-derived elements that require static access to framework components will
        /// call this method during initialization to access and store the (internal) service
        /// provider that is stored in this static.  The configuration of that provider is external
        /// to this framework, and initialized during startup.
        /// </remarks>
        public static IDisposable InitializeDependencies(IServiceProvider serviceProvider)
        {
            if(serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            
            // Only the public dependencies field is checked, so a second call throws even when the
            // first stored both instances; a first call that failed partway leaves the fields as
            // they were and can be retried.
            if (_coreDependencies != null)
                throw new InvalidOperationException("Call InitializeDependencies only once.");

            // GetRequiredService throws when a service is not registered. If the first lookup
            // succeeds and the second fails, the public field stays set, so a later call is
            // rejected as a repeat while CoreDependenciesInternal still throws.
            _coreDependencies = serviceProvider.GetRequiredService<ICoreDependencies>();
            _coreDependenciesInternal = serviceProvider.GetRequiredService<ICoreDependenciesInternal>();

            // Returning through the property rather than the field means a null result throws
            // InvalidOperationException instead of handing back null.
            return CoreDependenciesInternal;
        }
    }
}
