// Stand-in for DevExpress.Mvvm.ServiceSearchMode (DevExpress WPF controls are not served).
namespace DevExpress.Mvvm
{
    public enum ServiceSearchMode
    {
        PreferLocal,
        LocalOnly,
        PreferParents,
    }
}
