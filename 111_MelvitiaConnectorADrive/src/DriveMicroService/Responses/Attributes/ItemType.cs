namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    /// <summary>
    /// The kind of a shared item, as the service names it.
    /// </summary>
    internal enum ItemType
    {
        Folder,
        File
    }
}
