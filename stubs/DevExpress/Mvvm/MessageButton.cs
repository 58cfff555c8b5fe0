// Stand-in for DevExpress.Mvvm.MessageButton (DevExpress WPF controls are not served): the members called.
namespace DevExpress.Mvvm
{
    public enum MessageButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }
}
