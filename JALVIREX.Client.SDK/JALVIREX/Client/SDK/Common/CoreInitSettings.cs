using System;
using System.Collections.Generic;
using JALVIREX.Common.Utils;
using JALVIREX.Logger;

namespace JALVIREX.Client.SDK.Common
{
    /// <summary>
    /// What a client gives the core when it starts it: where the add-in processes are, where the
    /// core keeps its configuration, the rolling log and who hears about the initialization.
    /// </summary>
    public sealed class CoreInitSettings
    {
        public CoreInitSettings(string pipelineDirectory, bool shimReadActions, JalvirexRollingLogConfiguration rollingLogConfiguration, string jalvirexCoreCfgFileLocation, Action<InitializationStatusArgs> callback)
            : this(pipelineDirectory, null, shimReadActions, rollingLogConfiguration, jalvirexCoreCfgFileLocation, callback)
        {
        }

        public CoreInitSettings(string pipelineDirectory, IList<string> providerLookupPaths, bool shimReadActions, JalvirexRollingLogConfiguration rollingLogConfiguration, string jalvirexCoreCfgFileLocation, Action<InitializationStatusArgs> callback)
        {
            PipelineDirectory = pipelineDirectory;
            ProviderLookupPaths = providerLookupPaths;
            ShimReadActions = shimReadActions;
            RollingLogConfiguration = rollingLogConfiguration;
            JalvirexCoreCfgFileLocation = jalvirexCoreCfgFileLocation;
            Callback = callback;
        }

        public string PipelineDirectory { get; }

        public IList<string> ProviderLookupPaths { get; }

        public bool ShimReadActions { get; }

        public JalvirexRollingLogConfiguration RollingLogConfiguration { get; }

        public string JalvirexCoreCfgFileLocation { get; }

        public Action<InitializationStatusArgs> Callback { get; }
    }
}
