using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// A shell item that stands for an item of the host application.
    /// </summary>
    public interface IMelvitiaShellItem
    {
        IShellItem Item { get; }
    }
}
