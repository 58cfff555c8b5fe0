/*
 * Builds a core file service configuration from an add-in's property-service configuration
 * contract. It passes the contract's enabled, cache, thread-safety, extension, priority and
 * property settings to the base constructor and copies its custom-configuration flag into a new
 * BoolCfg.
 */
using System;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Internal
{
    internal sealed class FilePropertyServiceConfiguration : FileServiceConfiguration
    {
        public FilePropertyServiceConfiguration(Type type, FileOperationProviderConfiguration parentProviderCfg, Guid id,
            string name, IFilePropertyServiceConfiguration iPropCfg)
            : base(type, id, name, iPropCfg.Enabled, iPropCfg.CacheEnabled, iPropCfg.ThreadSafe,
                iPropCfg.SupportedExtensions, iPropCfg.UnsupportedExtensions, iPropCfg.Priority, iPropCfg.Properties())
        {
            // Copies the options, value, read-only state and default one by one from the
            // contract's flag into a core BoolCfg.
            SupportCustomConfiguration = new BoolCfg(iPropCfg.SupportCustomConfiguration.Options,
                iPropCfg.SupportCustomConfiguration.Value,
                iPropCfg.SupportCustomConfiguration.ReadOnly,
                iPropCfg.SupportCustomConfiguration.Default);

            ParentFileOperationProviderCfg = parentProviderCfg;
            // The service id pairs this configuration's id with the GUID of the
            // FileServiceConfigurationType type.
            ServiceId = new FileOperationProviderServiceId(id, FileServiceConfigurationType.GUID);
        }
        public BoolCfg SupportCustomConfiguration { get; }

        internal override FileOperationProviderServiceId ServiceId { get; }

        internal override FileOperationProviderConfiguration ParentFileOperationProviderCfg { get; }
    }
}
