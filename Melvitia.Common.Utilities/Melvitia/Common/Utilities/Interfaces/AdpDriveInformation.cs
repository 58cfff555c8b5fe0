namespace Melvitia.Common.Utilities.Interfaces;

public sealed class AdpDriveInformation
{
    public AdpDriveInformation(string name, string dataSourceType, string addInVersion, bool usesSingleSignOn)
    {
        Name = name;
        DataSourceType = dataSourceType;
        AddInVersion = addInVersion;
        UsesSingleSignOn = usesSingleSignOn;
    }

    public string Name { get; }

    public string DataSourceType { get; }

    public string AddInVersion { get; }

    public bool UsesSingleSignOn { get; }
}
