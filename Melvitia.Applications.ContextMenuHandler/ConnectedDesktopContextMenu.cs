using System.Runtime.InteropServices;

namespace Melvitia.Applications.ContextMenuHandler;

/// <summary>
/// The Explorer context menu handler of the connected drives, registered as an in-process COM
/// server under this class id (see Melvitia.ShellBoost.ShellContextMenu).
/// </summary>
[ComVisible(true)]
[Guid("C1ED5B9D-977E-41F4-A328-005EAB6ABEC2")]
public class ConnectedDesktopContextMenu
{
}
