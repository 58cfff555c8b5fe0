namespace Melvitia.Common.Contracts.Interfaces;

public enum RetryOption
{
    // No retry: produced as NoRetry, DoNotRetry, RetryNotAllowed and Disabled; the home screen checks NoRetryOption.
    NoRetry,
    NoRetryOption = NoRetry,
    DoNotRetry = NoRetry,
    RetryNotAllowed = NoRetry,
    Disabled = NoRetry,
    RetryAllowed,
    CanRetry,
    Ignore,
    // An automatic retry: the job processor produces AutomaticRetry, the failure details check AutoRetry.
    AutomaticRetry,
    AutoRetry = AutomaticRetry,
    ManualRetry,
    RetryAsNew,
    RetryAsOriginal,
    OneRetry,
    Decide,
    RetryBasedOnSpecificity,
}
