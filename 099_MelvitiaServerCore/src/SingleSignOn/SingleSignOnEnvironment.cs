namespace Melvitia.Server.Core.SingleSignOn
{
    /// <summary>
    /// Nothing reads this one: Tray.SingleSignOn.Environment is read as the contracts' enum, which also has Test.
    /// </summary>
    public enum SingleSignOnEnvironment
    {
        Production,
        Staging,
        Development
    }
}
