namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// String table identifiers of the native proxy's resources that the installer patches.
    /// </summary>
    public enum IDS
    {
        APPSTRID = 101,
        LOCATION = 102,
    }
}
