namespace Melvitia.Common.Contracts.Interfaces;

public enum RetryInterval
{
    Low,
    Medium,
    Aggressive,
    Normal,
    Immediate,
    Default,
}
