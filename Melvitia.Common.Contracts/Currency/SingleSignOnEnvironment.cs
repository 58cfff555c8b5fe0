namespace Melvitia.Common.Contracts.Currency;

public enum SingleSignOnEnvironment
{
    Production,
    Staging,
    Development,
    Test,
}
