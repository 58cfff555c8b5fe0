namespace Melvitia.Common.Contracts.Interfaces;

public enum RetryOption
{
    RetryNotAllowed,
    RetryAllowed,
    Disabled,
    DoNotRetry,
    CanRetry,
    Ignore,
    AutomaticRetry,
    NoRetry,
    ManualRetry,
    AutoRetry,
    RetryAsNew,
    RetryAsOriginal,
    OneRetry,
    NoRetryOption,
    Decide,
    RetryBasedOnSpecificity,
}
