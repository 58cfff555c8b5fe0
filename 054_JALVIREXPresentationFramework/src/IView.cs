using System.Windows;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// A view that DialogService can host: it takes its view model and the window around it.
    /// </summary>
    public interface IView
    {
        object DataContext { get; }

        Window ParentWindow { get; }

        void SetDataContext(IViewModel dataContext);

        void SetParentWindow(Window owner);
    }
}
