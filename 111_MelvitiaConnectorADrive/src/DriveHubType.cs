namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// Whose drive a hub is.
    /// </summary>
    internal enum DriveHubType
    {
        MyDrive,
        Shared
    }
}
