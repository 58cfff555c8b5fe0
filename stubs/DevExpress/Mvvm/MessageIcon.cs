// Stand-in for DevExpress.Mvvm.MessageIcon (DevExpress WPF controls are not served): the members called.
namespace DevExpress.Mvvm
{
    public enum MessageIcon
    {
        None = 0,
        Error = 16,
        Question = 32,
        Warning = 48,
        Information = 64
    }
}
