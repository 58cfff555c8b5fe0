/*
 * Copies one provider's add-in configuration into core-side objects. Descriptive data such as
 * name, icon, version and legal texts is taken over directly, while every adjustable setting is
 * rebuilt as a Cfg object holding its options or range, current value, read-only flag and default.
 * Provider properties are converted into core ProviderProperty objects. Adjustable settings and
 * texts have internal setters so code in this assembly can replace them, while Id, DisplayName,
 * Icon and BrandLogo are fixed after construction.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JALVIREX.Core.Internal;

namespace JALVIREX.Core
{
    [DebuggerDisplay("{DisplayName}")]
    internal class FileOperationProviderConfiguration
    {
        /// <summary>
        /// The argument and each of its settings are dereferenced without a null check, so a null
        /// there throws NullReferenceException.
        /// </summary>
        public FileOperationProviderConfiguration(IFileOperationProviderConfiguration iFileOpProvCfg)
        {
            Id = iFileOpProvCfg.UniqueId;
            DisplayName = iFileOpProvCfg.DisplayName;
            Icon = iFileOpProvCfg.Icon;
            Version = iFileOpProvCfg.Version;
            BrandLogo = iFileOpProvCfg.BrandLogo;
            ReleaseInfo = iFileOpProvCfg.ReleaseInfo;
            Copyright = iFileOpProvCfg.Copyright;
            LicenseInfoSource = iFileOpProvCfg.LicenseInfoSource;
            Credits = iFileOpProvCfg.Credits;

            // Enum option lists are cast element by element and copied with ToList, so the stored
            // list is independent of the source sequence.
            Enabled = new EnabledStatusCfg(iFileOpProvCfg.Enabled.Options.Cast<EnabledStatus>().ToList(), iFileOpProvCfg.Enabled.Value, iFileOpProvCfg.Enabled.ReadOnly, iFileOpProvCfg.Enabled.Default);
            // IntegerCfg takes minimum, maximum, value, read-only flag and default in that order;
            // the range is copied without checking the value against it.
            Instances = new IntegerCfg(iFileOpProvCfg.Instances.Minimum, iFileOpProvCfg.Instances.Maximum, iFileOpProvCfg.Instances.Value, iFileOpProvCfg.Instances.ReadOnly, iFileOpProvCfg.Instances.Default);
            Processes = new ProcessesTypeCfg(iFileOpProvCfg.Processes.Options.Cast<ProcessesType>().ToList(), iFileOpProvCfg.Processes.Value, iFileOpProvCfg.Processes.ReadOnly, iFileOpProvCfg.Processes.Default);
            LoadOnDemand = new BoolCfg(iFileOpProvCfg.LoadOnDemand.Options, iFileOpProvCfg.LoadOnDemand.Value, iFileOpProvCfg.LoadOnDemand.ReadOnly, iFileOpProvCfg.LoadOnDemand.Default);
            ShowAboutInfo = new BoolCfg(iFileOpProvCfg.ShowAboutInfo.Options, iFileOpProvCfg.ShowAboutInfo.Value, iFileOpProvCfg.ShowAboutInfo.ReadOnly, iFileOpProvCfg.ShowAboutInfo.Default);
            UnloadAfterMinutesofInactivity = new IntegerCfg(iFileOpProvCfg.UnloadAfterMinutesOfInactivity.Minimum, iFileOpProvCfg.UnloadAfterMinutesOfInactivity.Maximum,
                iFileOpProvCfg.UnloadAfterMinutesOfInactivity.Value, iFileOpProvCfg.UnloadAfterMinutesOfInactivity.ReadOnly, iFileOpProvCfg.UnloadAfterMinutesOfInactivity.Default);

            Properties = iFileOpProvCfg.Properties().ToCoreProviderProperties();
        }

        public Guid Id { get; private set; }

        public string DisplayName { get; private set; }

        public byte[] Icon { get; private set; }

        public EnabledStatusCfg Enabled { get; internal set; }

        public IntegerCfg Instances { get; internal set; }
        
        public ProcessesTypeCfg Processes { get; internal set; }

        public BoolCfg LoadOnDemand { get; internal set; }

        public BoolCfg ShowAboutInfo { get; internal set; }

        public IntegerCfg UnloadAfterMinutesofInactivity { get; internal set; }

        public string Version { get; internal set; }

        public byte[] BrandLogo { get; private set; }

        public string ReleaseInfo { get; internal set; }

        public string Copyright { get; internal set; }

        public string LicenseInfoSource { get; internal set; }

        public string Credits { get; internal set; }

        // Provider public specific properties
        public IEnumerable<ProviderProperty> Properties { get; internal set; }

        /// <summary>
        /// Not set by the constructor, so both service configurations are null until assigned;
        /// their setters are public, unlike the others.
        /// </summary>
        public Internal.FileReferenceServiceConfiguration FileReferenceServiceCfg { get; set; }

        public Internal.FilePropertyServiceConfiguration FilePropertyServiceCfg { get; set; }
    }
}
