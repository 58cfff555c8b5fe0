// Stand-in for DevExpress.Mvvm.MessageResult (DevExpress WPF controls are not served): the members called.
namespace DevExpress.Mvvm
{
    public enum MessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
