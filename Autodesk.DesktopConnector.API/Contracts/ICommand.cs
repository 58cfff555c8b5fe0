namespace Autodesk.DesktopConnector.API.Contracts
{
    /// <summary>A command the desktop connector offers for an item (for example on a drop).</summary>
    public interface ICommand
    {
        /// <summary>The name shown for the command.</summary>
        string Name { get; }
    }
}
