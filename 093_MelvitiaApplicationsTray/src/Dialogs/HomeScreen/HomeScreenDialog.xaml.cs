/*
 * Code-behind for a WPF window that shows the view model's drive displays and a drop-down command
 * menu, keeping itself pinned to the bottom-right corner of the work area. The constructor
 * refreshes the view model, binds to it, wires window and view-model events and builds the menu.
 * Whenever the view model reports it can close, several triggers hide the window: Escape,
 * deactivation, a pin change, an attention change while inactive, or a command flagged to close
 * it. Calling PrepareForReshow before showing it again refreshes the drives and can open the menu
 * on the next visibility change. Closing clears the content and data context and detaches every
 * handler the constructor attached.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
  /// <summary>
  /// Interaction logic for HomeScreenDialog.xaml
  /// </summary>
  internal partial class HomeScreenDialog
  {
    private readonly HomeScreenViewModel _viewModel;

    public bool ShowMenuOnStartup { get; }

    /// <summary>
    /// References the content control sitting in the middle of the panel.
    /// </summary>
    private ContentControl _mainDisplayContentControl;

    public HomeScreenDialog(HomeScreenViewModel viewModel, bool showMenuOnStartup)
    {
      Check.IsNotNull(viewModel, nameof(viewModel));

      _viewModel = viewModel;
      // The drive display list is refreshed before a selected drive is initialized, so the
      // selection is made from current data. PrepareForReshow repeats the same order.
      _viewModel.RefreshHomeScreenDriveDisplay();
      _viewModel.InitializeSelectedDrive();

      // The DataContext is set before InitializeComponent, so XAML bindings resolve against the
      // view model from the start.
      DataContext = _viewModel;
      ShowMenuOnStartup = showMenuOnStartup;

      SizeChanged += HomeScreenDialog_SizeChanged;
      Closing += HomeScreenDialog_Closing;
      KeyDown += HomeScreenDialog_KeyDown;

      InitializeComponent();

      //Need to handle this event to be able to close the window
      Deactivated += HomeScreenDialog_Deactivated;
      IsVisibleChanged += HomeScreenDialog_IsVisibleChanged;

      // Command state is refreshed before the menu is built. The lambda lets the button ask for
      // fresh state again later.
      _viewModel.LegacyCommandRouter.RefreshState();
      dropDownButton.Setup(
        _viewModel.Commands,
        () => _viewModel.LegacyCommandRouter.RefreshState(),
        ExecuteMenuCommand);

      Loaded += HomeScreenDialog_Loaded;

      // Attach events
      _viewModel.CommandExecuting += ViewModel_CommandExecuting;
      _viewModel.DriveDisplaySelectionChanged += DriveDisplaySelectionChanged;
      _viewModel.AttentionStatusChanged += ViewModel_AttentionStatusChanged;
      _viewModel.PinHomeScreenStateChanged += ViewModel_PinHomeScreenStateChanged;
      _viewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    /// <summary>
    /// When the home screen becomes visible, it is activated and,
    /// if requested, its menu is opened.
    /// </summary>
    private void HomeScreenDialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // IsVisible is true only on the transition to shown, so hiding does not reopen the menu.
      if (IsVisible)
      {
        // Somehow this is needed to make the window focused.
        // Otherwise we only have to click once and the window gets user focus and we have to click again to open the menu again.
        this.Activate();

        // Show menu (if requested)
        if (_showMenuOnHomeScreenOpen)
        {
          // The flag is cleared before the click, so the menu opens only once per PrepareForReshow
          // request.
          _showMenuOnHomeScreenOpen = false;
          dropDownButton.PerformClick();
        }
      }
    }

    private void HomeScreenDialog_Loaded(object sender, RoutedEventArgs e)
    {
      // This runs on the first load only, while later reshows rely on _showMenuOnHomeScreenOpen.
      if (ShowMenuOnStartup)
      {
        dropDownButton.PerformClick();
      }
    }

    /// <summary>
    /// A one-shot request set by PrepareForReshow and consumed by
    /// HomeScreenDialog_IsVisibleChanged.
    /// </summary>
    private bool _showMenuOnHomeScreenOpen = false;
    internal void PrepareForReshow(bool showMenuOnHomeScreenOpen)
    {
      _showMenuOnHomeScreenOpen = showMenuOnHomeScreenOpen;
      _viewModel.RefreshHomeScreenDriveDisplay();
      _viewModel.InitializeSelectedDrive();
    }

    private void HomeScreenDialog_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape hides the window instead of closing it, and only while the view model allows the
      // home screen to close.
      if (_viewModel.HomeScreenCanClose && e.Key == Key.Escape)
      {
        Hide();
      }
      else if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
      {
        // Alt+Space is marked handled so the key goes no further.
        e.Handled = true;
      }
      else
      {
        base.OnKeyDown(e);
      }
    }

    private void HomeScreenDialog_Deactivated(object sender, EventArgs e)
    {
      if (_viewModel.HomeScreenCanClose)
      {
        Hide();
      }
    }

    private void HomeScreenDialog_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      var workingArea = SystemParameters.WorkArea;
      // Each resize re-anchors the window to the bottom-right corner. For example, with a work
      // area of right 1920 and bottom 1040 and a 400 by 600 window, Left becomes 1520 and Top
      // becomes 440.
      Left = workingArea.Right - ActualWidth;
      Top = workingArea.Bottom - ActualHeight;
    }

    private void HomeScreenDialog_Closing(object sender, CancelEventArgs e)
    {
      if (_mainDisplayContentControl != null)
      {
        // This releases the drive control created for the main display.
        _mainDisplayContentControl.Content = null;
      }

      DataContext = null;


      Deactivated -= HomeScreenDialog_Deactivated;
      SizeChanged -= HomeScreenDialog_SizeChanged;
      KeyDown -= HomeScreenDialog_KeyDown;
      Closing -= HomeScreenDialog_Closing;
      IsVisibleChanged -= HomeScreenDialog_IsVisibleChanged;
      Loaded -= HomeScreenDialog_Loaded;

      _viewModel.CommandExecuting -= ViewModel_CommandExecuting;
      _viewModel.DriveDisplaySelectionChanged -= DriveDisplaySelectionChanged;
      _viewModel.PinHomeScreenStateChanged -= ViewModel_PinHomeScreenStateChanged;
      _viewModel.AttentionStatusChanged -= ViewModel_AttentionStatusChanged;
      _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
    }

    private void DriveDisplaySelectionChanged(object sender, EventArgs e)
    {
      // The content control may not be loaded yet; in that case MainDisplayContent_OnLoaded fills
      // it once it loads.
      if (_mainDisplayContentControl != null && _viewModel.SelectedDriveDisplay != null)
      {
        // A new control is created for each selection change.
        _mainDisplayContentControl.Content = _viewModel.SelectedDriveDisplay.ViewModelUserControl.CreateControl();
      }

      RefreshContentTemplate();
    }

    /// <summary>
    /// Refreshes the content of the main display depending upon the logged-in state.
    /// </summary>

    private void RefreshContentTemplate()
    {
      if (MyContentControl != null)
      {
        var myContent = MyContentControl.Content;
        // Setting Content to null and then back makes WPF apply the content template again, so the
        // display can follow the logged-in state.
        MyContentControl.Content = null;
        MyContentControl.Content = myContent;
      }
    }

    private void ViewModel_CommandExecuting(object sender, CommandInfoEventArgs e)
    {
      if (_viewModel.HomeScreenCanClose && e.ShouldCloseHomeScreen)
      {
        Hide();
      }
    }

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only changes to IsLoggedIn force the template refresh.
      if (e.PropertyName == nameof(_viewModel.IsLoggedIn))
      {
        RefreshContentTemplate();
      }
    }

    private void ViewModel_PinHomeScreenStateChanged(object sender, EventArgs e)
    {
      if (_viewModel.HomeScreenCanClose)
      {
        Hide();
      }
    }

    private void ViewModel_AttentionStatusChanged(object sender, EventArgs e)
    {
      // An attention change hides the window only when it is not active, so it never disappears
      // while the user is working in it.
      if (_viewModel.HomeScreenCanClose && IsActive == false)
      {
        Hide();
      }
    }

    private void ExecuteMenuCommand(ICommand command)
    {
      _viewModel.ExecuteMenuCommand(command);
    }

    private void MainDisplayContent_OnLoaded(object sender, RoutedEventArgs e)
    {
      // The sender is kept so later selection changes can replace its content. If the sender is
      // not a ContentControl, the field becomes null and nothing is shown.
      _mainDisplayContentControl = sender as ContentControl;
      if (_mainDisplayContentControl != null && _viewModel.SelectedDriveDisplay != null)
      {
        _mainDisplayContentControl.Content = _viewModel.SelectedDriveDisplay.ViewModelUserControl.CreateControl();
      }
    }
  }
}
