// Stand-in for DevExpress.Xpf.Core.DXMessageBoxService (DevExpress WPF controls are not served):
// shows the plain WPF message box; the enum values are those of WPF's.
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core
{
    public class DXMessageBoxService : IMessageBoxService
    {
        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) =>
            (MessageResult)MessageBox.Show(messageBoxText, caption, (MessageBoxButton)button, (MessageBoxImage)icon, (MessageBoxResult)defaultResult);
    }
}
