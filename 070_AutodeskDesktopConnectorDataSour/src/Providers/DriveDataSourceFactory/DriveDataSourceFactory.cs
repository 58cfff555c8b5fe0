/*
 * Base class that a drive provider extends. Initialize takes the core services, proxy, workspace
 * root, culture and connectivity state and stores them in properties that are read-only from
 * outside. It then sets the process-wide default web proxy and applies the core culture to the
 * culture singleton that the constructor set up. Drives, tray menus and API call wrapping go
 * through overridable members, and the optional ones default to empty results, a no-op or
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Autodesk.Common.Globalize;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Common;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    public abstract class DriveDataSourceFactory
    {
        public abstract string RequestIdName { get; }
        public abstract string LoggingTag { get; }
        public ICoreServices CoreServices { get; private set; }
        public ProxySettings Proxy { get; private set; }
        public FolderPath WorkspaceRootLocation { get; private set; }
        public string CoreCultureLanguage { get; private set; }
        public ConnectivityState ConnectivityState { get; private set; }
        /// <summary>
        /// Sets up the culture singleton with null arguments so that Initialize can later call
        /// ApplyCultureSettings on its Instance.
        /// </summary>
        protected DriveDataSourceFactory()
        {
            AppDomainCultureSingletonBase<AssemblyCultureSingleton>.Initialize(null, null);
        }
        public virtual void Initialize(ICoreServices coreServices, ProxySettings proxySettings, FolderPath defaultWorkspaceRootDirectory,
            string coreCulture, ConnectivityState connectivityState)
        {
            CoreServices = coreServices;
            Proxy = proxySettings;
            WorkspaceRootLocation = defaultWorkspaceRootDirectory;
            CoreCultureLanguage = coreCulture;
            ConnectivityState = connectivityState;
            // The properties are assigned before the proxy check, so a null or invalid
            // proxySettings throws with them already stored and the culture not yet applied.
            InitializeProxy(proxySettings);
            // Number and date formatting follow the application culture, while the language
            // follows coreCulture.
            AppDomainCultureSingletonBase<AssemblyCultureSingleton>.Instance.ApplyCultureSettings(
                new FormatCultureSettings(CultureAssignment.UseApplicationCulture),
                new LanguageCultureSettings(CultureAssignment.UseSpecifiedCulture) { SpecifiedCultureName = CoreCultureLanguage });
        }
        protected virtual void InitializeProxy(ProxySettings proxySettings)
        {
            if (proxySettings == null)
            {
                throw new ArgumentNullException("proxySettings");
            }
            // Sets WebRequest.DefaultWebProxy, which affects every web request in the process.
            // Windows uses the system proxy, None uses a WebProxy with no address, and Manual uses
            // Host and Port. Any other ProxyType value leaves the default proxy unchanged.
            switch (proxySettings.ProxyType)
            {
                case ProxyType.Windows:
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    break;
                case ProxyType.None:
                    WebRequest.DefaultWebProxy = new WebProxy();
                    break;
                case ProxyType.Manual:
                    // A Manual proxy needs a non-empty host and a port above 0, so a port of 0 or
                    // -1 throws ArgumentException.
                    if (string.IsNullOrEmpty(proxySettings.Host))
                    {
                        throw new ArgumentException("Host cannot be null.", "proxySettings");
                    }
                    if (proxySettings.Port <= 0)
                    {
                        throw new ArgumentException("Port must be greater than 0.", "proxySettings");
                    }
                    WebRequest.DefaultWebProxy = new WebProxy(proxySettings.Host, proxySettings.Port);
                    break;
            }
        }
        /// <summary>
        /// The base version just runs apiMethod and ignores the name, context and tracing data;
        /// subclasses can override it to wrap every call.
        /// </summary>
        public virtual T ExecuteApiMethodWrapper<T>(Func<T> apiMethod, string apiMethodName, ExecutionContext executionContext, IDictionary<string, string> openTracingHandshake)
        {
            return apiMethod();
        }
        public void ExecuteApiMethodWrapper(Action apiMethod, string apiMethodName, ExecutionContext executionContext, IDictionary<string, string> openTracingHandshake)
        {
            // Routes through the generic overload as a Func<bool> that returns true, so one
            // override covers methods with and without results.
            ExecuteApiMethodWrapper<bool>(() => { apiMethod(); return true; }, apiMethodName, executionContext, openTracingHandshake);
        }
        public virtual IEnumerable<TrayMenuItem> GetCustomTrayMenus()
        {
            return Enumerable.Empty<TrayMenuItem>();
        }
        public virtual void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId)
        { }
        public abstract FactoryInformation GetInformation();
        public abstract Drive CreateUserDrive(ExecutionContext executionContext);
        public virtual IEnumerable<Drive> GetFixedDrives(ExecutionContext executionContext)
        {
            return Enumerable.Empty<Drive>();
        }
        /// <summary>
        /// Silent drive creation is unsupported unless a subclass overrides this method.
        /// </summary>
        public virtual Drive CreateUserDriveSilently(ExecutionContext executionContext, string driveName, FolderPath workspaceLocation, IEnumerable<StringProperty> properties)
        {
            throw new NotSupportedException();
        }
    }
}
