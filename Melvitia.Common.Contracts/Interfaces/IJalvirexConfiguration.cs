namespace Melvitia.Common.Contracts.Interfaces;

public interface IJalvirexConfiguration
{
    string ProvidersPipelineDirectory { get; }

    string ConfigurationDirectory { get; }

    string RollingLogConfigurationFile { get; }

    string ServiceTrailingEndPointSegment { get; }
}
