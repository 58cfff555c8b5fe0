namespace Melvitia.Common.Contracts.Interfaces;

public enum RetryInterval
{
    Low,
    Medium,
    Aggressive,
    Normal,
    Immediate,
    // An exception that names no interval retries at the normal one (the job processor handles Normal).
    Default = Normal,
}
