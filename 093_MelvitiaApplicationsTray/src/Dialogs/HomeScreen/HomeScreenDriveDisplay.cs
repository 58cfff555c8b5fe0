using System;
using System.Windows.Media.Imaging;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Wpf;
using Image = System.Windows.Controls.Image;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

// A HomeScreenDriveDisplay groups several Home Screen View Model objects together so we can use a DataTemplate to display them effectively in WPF.
internal sealed class HomeScreenDriveDisplay : NotifyPropertyChangedBase, IDisposable {
    /// <summary>
    /// No argument is checked. Image and text are stored as given.
    /// </summary>
    public HomeScreenDriveDisplay(string driveType, Guid driveId, string name, BitmapSource image, string text, IViewModelUserControl viewModelUserControl) {
        DriveType = driveType;
        DriveId = driveId;
        Name = name;
        Image = image;
        Text = text;
        ViewModelUserControl = viewModelUserControl;
    }

    /// <summary>
    /// String representation of the <see cref="VirtualFileSystem.Contracts.DriveTypeIdentifier"/>.
    /// Duplicated from <see cref="ViewModelUserControl"/>
    /// </summary>
    public string DriveType { get; }

    /// <summary>
    /// Drive ID as listed in the RFS dashboard.
    /// Duplicated from <see cref="ViewModelUserControl"/>
    /// </summary>
    public Guid DriveId { get; }

    /// <summary>
    /// User-defined drive name.
    /// Duplicated from <see cref="ViewModelUserControl"/>
    /// </summary>
    public string Name { get; }

    public BitmapSource? Image { get; }
    public string? Text { get; }
    public IViewModelUserControl ViewModelUserControl { get; }

    /// <summary>
    /// The display owns its user control, so disposing the display also disposes the control.
    /// </summary>
    public void Dispose() {
        ViewModelUserControl.Dispose();
    }
}
