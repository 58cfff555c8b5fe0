using System;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// A view model that DialogService initializes when its window loads and asks before closing.
    /// </summary>
    public interface IViewModel : IDisposable
    {
        event EventHandler ViewClose;

        IView ParentView { get; }

        void SetParentView(IView parentView);

        void Initialize();

        void OnViewClosing(ViewCloseEventArgs args);
    }
}
