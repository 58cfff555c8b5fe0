// Stand-in for DevExpress.Mvvm.IMessageBoxService (DevExpress WPF controls are not served): the member called.
namespace DevExpress.Mvvm
{
    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }
}
