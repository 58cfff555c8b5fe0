/*
 * Adapts a LegacyConnectorDisplayViewModel to IViewModelUserControl. It exposes that view model
 * and builds a new LegacyConnectorDisplayUserControl over it on each CreateControl call, so every
 * control created shares the same pending-task counts.
 */
using System;
using System.Windows.Controls;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    internal sealed class LegacyConnectorDisplayControl : IViewModelUserControl, IDisposable
    {
        private readonly LegacyConnectorDisplayViewModel viewModel;

        public LegacyConnectorDisplayControl(LegacyConnectorDisplayViewModel viewModel)
        {
            this.viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public string Name => "Pending Actions Display";

        public NotifyPropertyChangedBase ViewModel => viewModel;

        public UserControl CreateControl()
        {
            return new LegacyConnectorDisplayUserControl(viewModel);
        }

        /// <summary>
        /// Disposing this wrapper leaves the view model and its event subscriptions untouched.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
