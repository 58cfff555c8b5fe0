using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileOperationProviderConfiguration
    {
        Guid UniqueId { get; }
        string DisplayName { get; }
        byte[] Icon { get; }
        IEnabledStatusCfg Enabled { get; }
        IIntegerCfg Instances { get; }
        IProcessesTypeCfg Processes { get; }
        IBoolCfg LoadOnDemand { get; }
        IIntegerCfg UnloadAfterMinutesOfInactivity { get; }
        IBoolCfg ShowAboutInfo { get; }
        string Version { get; }
        byte[] BrandLogo { get; }
        string ReleaseInfo { get; }
        string Copyright { get; }
        string LicenseInfoSource { get; }
        string Credits { get; }
        IFileReferenceServiceConfiguration FileReferenceServiceConfiguration { get; }
        IFilePropertyServiceConfiguration FilePropertyServiceConfiguration { get; }
        IEnumerable<IProviderProperty> Properties();
    }
}
