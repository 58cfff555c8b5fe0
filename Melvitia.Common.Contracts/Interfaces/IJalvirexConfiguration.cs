using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IJalvirexConfiguration
{
    string ProvidersPipelineDirectory { get; }
    string ConfigurationDirectory { get; }
    string RollingLogConfigurationFile { get; }
    string ServiceTrailingEndPointSegment { get; }
}
