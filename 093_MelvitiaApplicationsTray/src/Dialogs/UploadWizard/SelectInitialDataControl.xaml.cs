/*
 * Code-behind for the control that accepts initial local data by drag and drop. Dropped data is
 * passed on to the DataContext, which is cast to ISelectInitialDataControlDataContext, so the
 * DataContext must implement that interface or the cast throws when a drop occurs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Melvitia.Common.Contracts.Shell;
using Autodesk.Common;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Interaction logic for SelectInitialDataControl.xaml
    /// </summary>
    public partial class SelectInitialDataControl
    {
        private ISelectInitialDataControlDataContext SelectInitialDataControlDataContext => (ISelectInitialDataControlDataContext)DataContext;

        public SelectInitialDataControl()
        {
            InitializeComponent();
        }

        private async void OnDropLocalData(object sender, DragEventArgs e)
        {
            var data = e.Data;
            await SelectInitialDataControlDataContext.OnDropLocalDataAsync(data);
        }
    }
}
