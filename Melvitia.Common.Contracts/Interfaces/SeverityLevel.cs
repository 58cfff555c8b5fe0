namespace Melvitia.Common.Contracts.Interfaces;

public enum SeverityLevel
{
    None,
    Warning,
    Error,
    Elevated,
    Critical,
    Minor,
    Major,
    Undetermined,
    Default,
}
