namespace Melvitia.Core.Drive.Menus
{
    /// <summary>The commands of the lock menu; their names are the menu option ids.</summary>
    internal enum SupportedAction
    {
        Lock,
        Unlock
    }
}
