namespace Autodesk.DesktopConnector.API.Contracts
{
    /// <summary>The identity of a cloud item, as the desktop connector hands it out and takes it back.</summary>
    public interface IItemId
    {
    }
}
