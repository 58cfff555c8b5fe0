// Stand-in for DevExpress.Mvvm.UI.ServiceBase (DevExpress WPF controls are not served): a service
// attached to one element.
using System.Windows;

namespace DevExpress.Mvvm.UI
{
    public abstract class ServiceBase : DependencyObject
    {
        public DependencyObject? AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }
}
