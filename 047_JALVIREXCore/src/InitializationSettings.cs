/*
 * Carries the options Initialize passes to the core: pipeline directory, provider lookup paths,
 * the force-load flag and optional configuration file locations.
 */
using JALVIREX.Core.Contracts;
using JALVIREX.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core
{
    public class InitializationSettings : IInitializationSettings
    {
        public InitializationSettings(string pipelineDirectory, IList<string> providerLookupPaths, bool forceInitialLoadOfAllProviders, JalvirexRollingLogConfiguration jalvirexRLogCfg = null, string jalvirexCoreCfgFileLocation = null, string jalvirexProvidersCustomCfgFileLocation = null)
        {
            // Only the pipeline directory is required; a null throws ArgumentNullException, while
            // the file locations may stay null.
            PipelineDirectory = pipelineDirectory ?? throw new ArgumentNullException(nameof(pipelineDirectory));
            // A null path list becomes an empty list, and a non-null one is copied, so later
            // changes to the caller's list are not seen.
            ProviderLookupPaths = providerLookupPaths == null ? new List<string>() : new List<string>(providerLookupPaths.ToArray());
            ForceInitialLoadOfAllProviders = forceInitialLoadOfAllProviders;
            JalvirexCoreConfigurationFileLocation = jalvirexCoreCfgFileLocation;
            
            JalvirexProvidersCustomConfigurationFileLocation = jalvirexProvidersCustomCfgFileLocation;
            // Constructing settings with a log configuration reconfigures the shared rolling log
            // at once, before Initialize is even called.
            if (jalvirexRLogCfg != null)
                JalvirexRollingLog.SetConfguration(jalvirexRLogCfg);  // reconfigure logger
        }

        public string PipelineDirectory { get; }
        public IEnumerable<string> ProviderLookupPaths { get; }
        public bool ForceInitialLoadOfAllProviders { get; }
        public string JalvirexCoreConfigurationFileLocation { get; }
        public string JalvirexProvidersCustomConfigurationFileLocation { get; set; }
    }
}
