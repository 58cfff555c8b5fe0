/*
 * Defines the core-side configuration of one file service, copied from its add-in configuration at
 * construction, and decides whether a file extension is handled. Derived classes name the service
 * id and the parent provider configuration. The small Cfg classes that follow each hold one
 * setting: its options or range, read-only flag, default and a current value that only this
 * assembly can change.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Internal;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JALVIREX.Core
{
    [DebuggerDisplay("{Name}")]
    internal abstract class FileServiceConfiguration
    {
        /// <summary>
        /// Each add-in setting is rebuilt as a core Cfg object; option and extension lists are
        /// copied with ToList, so later changes to the source sequences do not show here.
        /// </summary>
        protected FileServiceConfiguration(Type fileServiceConfigurationType, Guid id, string name,
            IEnabledStatusCfg enabled, IBoolCfg cacheEnabled,
            IBoolCfg threadSafe, IStringsCfg supportedExtensions, IStringsCfg unsupportedExtensions,
            IIntegerCfg priority, IEnumerable<IProviderProperty> properties)
        {
            FileServiceConfigurationType = fileServiceConfigurationType;
            Id = id;
            Name = name;

            Enabled = new EnabledStatusCfg(enabled.Options.Cast<EnabledStatus>().ToList(), enabled.Value, enabled.ReadOnly, enabled.Default);
            CacheEnabled = new BoolCfg(cacheEnabled.Options, cacheEnabled.Value, cacheEnabled.ReadOnly, cacheEnabled.Default);
            ThreadSafe = new BoolCfg(threadSafe.Options, threadSafe.Value, threadSafe.ReadOnly, threadSafe.Default);
            SupportedExtensions = new StringsCfg(supportedExtensions.Value, supportedExtensions.ReadOnly, supportedExtensions.Default);
            UnsupportedExtensions = new StringsCfg(unsupportedExtensions.Value, unsupportedExtensions.ReadOnly, unsupportedExtensions.Default);
            Priority = new IntegerCfg(priority.Minimum, priority.Maximum, priority.Value, priority.ReadOnly, priority.Default);
            
            Properties = properties.ToCoreProviderProperties();
        }

        /// <summary>
        /// Gets the file reference service id this configuration is for
        /// </summary>
        internal abstract FileOperationProviderServiceId ServiceId { get; }

        /// <summary>
        /// Parent JALVIREX.Core File Operation Provider Configuration for this File File Service Configuration
        /// </summary>
        internal abstract FileOperationProviderConfiguration ParentFileOperationProviderCfg { get; }

        public Guid Id { get; }

        public string Name { get; }
        
        public EnabledStatusCfg Enabled { get; }

        public BoolCfg ThreadSafe { get; }

        public BoolCfg CacheEnabled { get; }

        public StringsCfg SupportedExtensions { get; }

        public StringsCfg UnsupportedExtensions { get; }

        public IntegerCfg Priority { get; }

        public IEnumerable<ProviderProperty> Properties { get; }

        public Type FileServiceConfigurationType { get; }

        /// <summary>
        /// Matching ignores case but compares whole strings, so the caller must pass the extension
        /// in the same form as the lists, for example with or without the leading dot.
        /// </summary>
        public bool IsSupportedExtension(string extension)
        {
            bool isSupport = false;

            // A literal ".*" entry, matched case-sensitively, switches to opt-out mode. Example:
            // supported [".*"], unsupported [".TMP"]: ".tmp" gives false and ".docx" gives true.
            if (SupportedExtensions.Value.Contains(".*"))
            {
                // all extensions are supported except those specifically listed as unsupported
                if(!UnsupportedExtensions.Value.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    isSupport = true;
                }
            }
            else
            {
                // extension is only supported if specifically listed as supported
                isSupport = SupportedExtensions.Value.Contains(extension, StringComparer.InvariantCultureIgnoreCase);
            }

            // Without ".*" the unsupported list is not consulted: supported [".DOCX"] gives true
            // for ".docx" and false for ".pdf".
            return isSupport;
        }
    }

    /// <summary>
    /// Keeps the options sequence it is given without copying it; Value can be changed only within
    /// this assembly, while options, read-only flag and default stay fixed.
    /// </summary>
    public class EnabledStatusCfg : IEnabledStatusCfg
    {
        public EnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus @default)
        {
            Options = options;
            ReadOnly = readOnly;
            Default = @default;
            Value = value;
        }

        public IEnumerable<EnabledStatus> Options { get; private set; }

        public bool ReadOnly { get; private set; }

        public EnabledStatus Default { get; private set; }

        public EnabledStatus Value { get; internal set; }
    }

    /// <summary>
    /// Copies its options into a list; a null options sequence throws ArgumentNullException from
    /// ToList.
    /// </summary>
    public class BoolCfg
    {
        public BoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool @default)
        {
            Options = options.ToList();
            ReadOnly = readOnly;
            Default = @default;
            Value = value;
        }

        public List<bool> Options { get; private set; }

        public bool ReadOnly { get; private set; }

        public bool Default { get; private set; }

        public bool Value { get; internal set; }
    }

    /// <summary>
    /// Ordering uses Value alone; Minimum, Maximum, ReadOnly and Default play no part.
    /// </summary>
    public class IntegerCfg : IComparable<IntegerCfg>
    {
        /// <summary>
        /// Value is stored as given, not clamped to or checked against Minimum and Maximum, so
        /// value 12 with range 1 to 10 is kept as 12.
        /// </summary>
        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int @default)
        {
            Minimum = minimum;
            Maximum = maximum;
            ReadOnly = readOnly;
            Default = @default;
            Value = value;
        }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }

        public bool ReadOnly { get; private set; }

        public int Default { get; private set; }

        public int Value { get; internal set; }

        public int CompareTo(IntegerCfg other)
        {
            if (other == null)
            {
                return -1;
            }

            return Value.CompareTo(other.Value);
        }
    }

    /// <summary>
    /// Like EnabledStatusCfg, keeps the given options sequence without copying it.
    /// </summary>
    public class ProcessesTypeCfg
    {
        public ProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType @default)
        {
            Default = @default;
            Options = options;
            ReadOnly = readOnly;
            Value = value;
        }

        public IEnumerable<ProcessesType> Options { get; private set; }

        public bool ReadOnly { get; private set; }

        public ProcessesType Default { get; private set; }

        public ProcessesType Value { get; internal set; }
    }

    /// <summary>
    /// Copies both value and default into new lists, so either being null throws
    /// ArgumentNullException; an empty value list supports no extension, since it cannot contain
    /// ".*".
    /// </summary>
    public class StringsCfg
    {
        public StringsCfg(IEnumerable<string> value, bool readOnly, IEnumerable<string> @default)
        {
            ReadOnly = readOnly;
            Default = @default.ToList();
            Value = value.ToList();
        }

        public bool ReadOnly { get; private set; }

        public List<string> Default { get; private set; }

        public List<string> Value { get; internal set; }
    }
}
