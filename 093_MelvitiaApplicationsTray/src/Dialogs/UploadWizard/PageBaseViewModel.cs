using System;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Base of the upload wizard's page view models: the page's events and the helpers that raise
    /// them.
    /// </summary>
    internal abstract class PageBaseViewModel : NotifyPropertyChangedBase, IPageViewModel
    {
        public event Action? StatusTextChanged;

        public event Action? IsPageCompletedChanged;

        public event EventHandler<ErrorEncounteredEventArgs>? ErrorEncountered;

        public abstract bool OnPageCompleting();

        public abstract bool IsPageCompleted();

        public abstract string GetStatusText();

        public abstract void OnPageEntered();

        protected void RaiseStatusTextChangedEvent() => StatusTextChanged?.Invoke();

        protected void RaiseIsPageCompletedChangedEvent() => IsPageCompletedChanged?.Invoke();

        protected void RaiseErrorEncounteredEvent(object sender, ErrorEncounteredEventArgs args) => ErrorEncountered?.Invoke(sender, args);
    }
}
