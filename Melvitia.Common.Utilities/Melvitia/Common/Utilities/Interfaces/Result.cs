namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>How a console program ended; the value is its exit code.</summary>
public enum Result
{
    Success = 0,
    Fail = 1
}
