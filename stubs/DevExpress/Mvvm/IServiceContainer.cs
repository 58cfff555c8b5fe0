// Stand-in for DevExpress.Mvvm.IServiceContainer (DevExpress WPF controls are not served): the
// services a view model can reach.
namespace DevExpress.Mvvm
{
    public interface IServiceContainer
    {
        void RegisterService(object service);

        T? GetService<T>(ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class;
    }
}
