/*
 * Adapts an ActivityDisplayViewModel to the IViewModelUserControl shape. It holds one view model,
 * builds an ActivityDisplayUserControl around it whenever CreateControl is called, forwards
 * HasQueuedJobs, and disposes that view model when it is itself disposed.
 */
using System;
using System.Windows.Controls;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal sealed class ActivityDisplayControl : IViewModelUserControl, IDisposable
    {
        private readonly ActivityDisplayViewModel viewModel;

        public ActivityDisplayControl(ActivityDisplayViewModel viewModel)
        {
            this.viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public string Name => "Activity Display";

        public NotifyPropertyChangedBase ViewModel => viewModel;

        public bool HasQueuedJobs => viewModel.HasQueuedJobs;

        public UserControl CreateControl()
        {
            // Every call returns a new control, but all of them share this same view model.
            return new ActivityDisplayUserControl(viewModel);
        }

        public void Dispose()
        {
            viewModel.Dispose();
        }
    }
}
