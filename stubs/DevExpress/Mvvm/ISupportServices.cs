// Stand-in for DevExpress.Mvvm.ISupportServices (DevExpress WPF controls are not served).
namespace DevExpress.Mvvm
{
    public interface ISupportServices
    {
        IServiceContainer ServiceContainer { get; }
    }
}
