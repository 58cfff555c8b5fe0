using System.Collections.Generic;
using JALVIREXAddIns = JALVIREX.AddIns.Contracts;
using System;
using System.Collections;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    /// <summary>
    /// Base of a FilePropertyServiceConfigurationBase.
    /// </summary>
    public abstract class FilePropertyServiceConfigurationBase : IFilePropertyServiceConfiguration, JALVIREXAddIns.IFilePropertyServiceConfiguration
    {
        /// <summary>
        /// May return null; every property below then throws ConfigurationNotFoundException instead
        /// of a NullReferenceException.
        /// </summary>
        protected abstract FilePropertyServiceConfig GetFilePropertyServiceConfiguration();

        /// <summary>
        /// Gets the cache enabled.
        /// </summary>
        /// <value>The cache enabled.</value>
        public virtual BoolCfg CacheEnabled => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).CacheEnabled;

        /// <summary>
        /// Gets the enabled status.
        /// </summary>
        /// <value>The enabled.</value>
        public virtual EnabledStatusCfg Enabled => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).Enabled;

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public virtual IntegerCfg Priority => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).Priority;

        /// <summary>
        /// Gets the supported extensions.
        /// </summary>
        /// <value>The supported extensions. File extensions can starts with a '*'. For example xlsx or *.xlsx . Also wildcardpatterns are allowed for example '*myString*' </value>
        public virtual StringsCfg SupportedExtensions => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).SupportedExtensions;

        /// <summary>
        /// Gets if the service is threat safe or not.
        /// </summary>
        /// <value>The thread safe setting.</value>
        public virtual BoolCfg ThreadSafe => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).ThreadSafe;

        /// <summary>
        /// Gets the unsupported extensions.
        /// </summary>
        /// <value>The unsupported extensions. File extensions can starts with a '*'. For example xlsx or *.xlsx . Also wildcardpatterns are allowed for example '*myString*' </value>
        public virtual StringsCfg UnsupportedExtensions => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).UnsupportedExtensions;

        /// <summary>
        /// Not virtual, unlike the other settings, so subclasses cannot override it.
        /// </summary>
        public BoolCfg SupportCustomConfiguration => (GetFilePropertyServiceConfiguration() ?? throw new ConfigurationNotFoundException(Resource.PropSvcConfigNotFoundException)).SupportCustomConfiguration;

        #region FilePropertyServiceCfg

        /// <summary>
        /// Gets a value indicating whether [support custom configuration].
        /// </summary>
        /// <value><c>true</c> if [support custom configuration]; otherwise, <c>false</c>.</value>
        JALVIREXAddIns.IBoolCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.SupportCustomConfiguration => SupportCustomConfiguration;

        /// <summary>
        /// Gets the enabled.
        /// </summary>
        /// <value>The enabled.</value>
        JALVIREXAddIns.IEnabledStatusCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.Enabled => Enabled;

        /// <summary>
        /// Gets the cache enabled.
        /// </summary>
        /// <value>The cache enabled.</value>
        JALVIREXAddIns.IBoolCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.CacheEnabled => CacheEnabled;

        /// <summary>
        /// Gets if the service is threat safe or not.
        /// </summary>
        /// <value>The thread safe setting.</value>
        JALVIREXAddIns.IBoolCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.ThreadSafe => ThreadSafe;

        /// <summary>
        /// Gets the supported extensions.
        /// </summary>
        /// <value>The supported extensions.</value>
        JALVIREXAddIns.IStringsCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.SupportedExtensions => SupportedExtensions;

        /// <summary>
        /// Gets the unsupported extensions.
        /// </summary>
        /// <value>The unsupported extensions.</value>
        JALVIREXAddIns.IStringsCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.UnsupportedExtensions => UnsupportedExtensions;

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        JALVIREXAddIns.IIntegerCfg JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.Priority => Priority;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the standard and custom properties.
        /// </summary>
        /// <returns>IProviderProperties.</returns>
        public virtual ProviderProperty[] Properties()
        {
            // Provider-specific properties come first and the common ones are always appended
            // after them, so the common set is present even when a subclass supplies none.
            var properties = new List<ProviderProperty>();

            // Standard
            var item = GetProviderProperties();
            if (item != null)
            {
                properties.AddRange(item);
            }

            // Custom
            properties.AddRange(CommonProviderProperties.Array);

            return properties.ToArray();
        }

        /// <summary>
        /// Gets provider properties (non common properties).
        /// </summary>
        /// <returns>IEnumerable{ProviderProperty}.</returns>
        protected virtual ProviderProperty[] GetProviderProperties() => null;

        /// <summary>
        /// Gets the standard and custom properties.
        /// </summary>
        /// <returns>IProviderProperties.</returns>
        IEnumerable<JALVIREXAddIns.IProviderProperty> JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration.Properties()
        {
            // The array is cast element by element; this relies on ProviderProperty implementing
            // the contract property interface.
            return Properties().Cast<JALVIREXAddIns.IProviderProperty>();
        }

        #endregion Properties
    }
}
