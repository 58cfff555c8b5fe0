using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Wpf
{
    /// <summary>
    /// Builds and shows a context menu below a button.
    /// </summary>
    internal interface IContextMenuBuilder
    {
        void ResetInitialization();
        void Initialize(Button targetButton);
        void Display(Button targetButton);
        bool HasVisibleItems();
    }
}
