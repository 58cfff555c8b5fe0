/*
 * Builds the configuration for a reference service from the add-in's configuration, passing its
 * flags, extensions, priority and properties to the base class. It also keeps the parent provider
 * configuration, a service id that pairs the given id with the GUID of
 * FileServiceConfigurationType, and a copy of the filtered-extensions setting.
 */
using JALVIREX.AddIns.Contracts;
using System;

namespace JALVIREX.Core.Internal
{
    internal sealed class FileReferenceServiceConfiguration : FileServiceConfiguration
    {
        public FileReferenceServiceConfiguration(Type type, FileOperationProviderConfiguration parentProviderCfg, Guid id, string name, IFileReferenceServiceConfiguration iRefCfg) : 
            base(type, id, name, 
            iRefCfg.Enabled, 
            iRefCfg.CacheEnabled,
            iRefCfg.ThreadSafe, 
            iRefCfg.SupportedExtensions, 
            iRefCfg.UnsupportedExtensions, 
            iRefCfg.Priority, 
            iRefCfg.Properties())
        {
            ParentFileOperationProviderCfg = parentProviderCfg;
            ServiceId = new FileOperationProviderServiceId(id, FileServiceConfigurationType.GUID);

            var filtered = iRefCfg.FilteredExtensions;

            FilteredExtensions = new StringsCfg(filtered.Value, filtered.ReadOnly, filtered.Default);
        }

        public StringsCfg FilteredExtensions { get; }

        internal override FileOperationProviderServiceId ServiceId { get; }

        internal override FileOperationProviderConfiguration ParentFileOperationProviderCfg { get; }
    }
}
