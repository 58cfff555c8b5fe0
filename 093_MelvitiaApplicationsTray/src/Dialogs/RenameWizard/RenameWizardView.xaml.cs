using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Properties;
using static Autodesk.Extensions.Check;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard;

/// <summary>
///     Interaction logic for the rename view
/// </summary>
public partial class RenameWizardView
{
    private readonly ILogger _logger;

    /// <summary>
    ///     ViewModel for rename wizard view
    /// </summary>
    private readonly RenameWizardViewModel _viewModel;

    /// <summary>
    ///     RenameWizardView constructor
    /// </summary>
    /// <param name="logger">a logger</param>
    /// <param name="viewModel">view model for rename wiard</param>
    public RenameWizardView(ILogger logger, RenameWizardViewModel viewModel)
    {
        // Both arguments are checked before InitializeComponent, so a null argument fails before
        // any window content is built.
        IsNotNull(logger, nameof(logger));
        IsNotNull(viewModel, nameof(viewModel));

        InitializeComponent();

        _viewModel = viewModel;
        // The context logger tags every entry from this view with the view's name.
        _logger = logger.CreateContextLogger(new[] { nameof(RenameWizardView) }, null);
        DataContext = _viewModel;
        // Resizing changes ActualWidth and ActualHeight of the fields viewer, so the scroll bars
        // are recomputed on every size change.
        SizeChanged += OnWindowResized;
        // These handlers are removed again in CloseWindow, and the exception handler also removes
        // itself before closing.
        _viewModel.ViewModelException += OnExceptionInViewModel;
        _viewModel.RenameCompleted += OnRenameCompleted;
    }

    private void OnRenameCompleted(object? sender, EventArgs e)
    {
        DialogResult = true;
        CloseWindow();
    }

    private void OnExceptionInViewModel(object? sender, ViewModelExceptionEventArgs e)
    {
        // Unsubscribing first keeps a second exception from trying to close the window and show
        // another message box.
        _viewModel.ViewModelException -= OnExceptionInViewModel;
        Close();
        _logger.Log(LogType.Error, null, null, e.Exception, "An error occured while working with the rename wizard");
        // The message box is owned by this window, which has already been closed; only the
        // exception message is shown, and the full exception goes to the log.
        _ = System.Windows.MessageBox.Show(
            this,
            e.Exception.Message,
            Properties.Resources.Error,
            MessageBoxButton.OK,
            MessageBoxImage.Error);
    }

    /// <summary>
    ///     Handle Wizard resize event.
    /// </summary>
    /// <param name="sender">event source.</param>
    /// <param name="e">event arguments</param>
    private void OnWindowResized(object sender, SizeChangedEventArgs e)
    {
        AdjustScrollBars();
    }

    /// <summary>
    ///     Handle Wizard content rendered event to ensure that the window is correctly configured after the
    ///     first layout pass.
    /// </summary>
    /// <param name="e">event data</param>
    protected override void OnContentRendered(EventArgs e)
    {
        // Extent sizes are only known after the first layout pass, so the bars are sized here, not
        // in the constructor.
        AdjustScrollBars();
        base.OnContentRendered(e);
    }


    /// <summary>
    ///     Adjust the scroll bars to have the right size and visiblity.
    /// </summary>
    private void AdjustScrollBars()
    {
        try
        {
            // The bar appears only when the content is wider than the viewer; Maximum is the
            // hidden width, e.g. extent 900 and actual 600 give a Maximum of 300.
            if (FieldsScrollView.ExtentWidth > FieldsScrollView.ActualWidth)
            {
                HorizontalScrollBar.Visibility = Visibility.Visible;
                var horizontalDelta = FieldsScrollView.ExtentWidth - FieldsScrollView.ActualWidth;

                HorizontalScrollBar.Maximum = horizontalDelta;
                // Min and max are the same expression, so when the visible remainder is at least
                // 40 the result is that remainder (600 - 300 = 300); when it is below 40 the
                // result is that smaller value, not 40.
                HorizontalScrollBar.ViewportSize =
                    Clamp(FieldsScrollView.ActualWidth - horizontalDelta, 40, FieldsScrollView.ActualWidth - horizontalDelta);
            }
            else
            {
                HorizontalScrollBar.Visibility = Visibility.Collapsed;
                // Resetting to Minimum when the bar hides means content that fits is not left
                // shifted by an earlier scroll position.
                HorizontalScrollBar.SetCurrentValue(RangeBase.ValueProperty, HorizontalScrollBar.Minimum);
            }

            // The vertical bar follows the same rule as the horizontal one, using heights.
            if (FieldsScrollView.ExtentHeight > FieldsScrollView.ActualHeight)
            {
                VerticalScrollBar.Visibility = Visibility.Visible;

                var verticalDelta = FieldsScrollView.ExtentHeight - FieldsScrollView.ActualHeight;

                VerticalScrollBar.Maximum = verticalDelta;
                VerticalScrollBar.ViewportSize = Clamp(FieldsScrollView.ActualHeight - verticalDelta, 40,
                    FieldsScrollView.ActualHeight - verticalDelta);
            }
            else
            {
                VerticalScrollBar.Visibility = Visibility.Collapsed;
                // SetCurrentValue changes the value without replacing any binding on the Value
                // property.
                VerticalScrollBar.SetCurrentValue(RangeBase.ValueProperty, VerticalScrollBar.Minimum);
            }
        }
        catch (Exception e)
        {
            // Layout errors are logged at debug level and swallowed, so a failed resize never
            // closes the dialog.
            _logger.Log(LogType.Debug, null, null, e, "There was an error while trying to configure scrollbar");
        }
    }

    /// <summary>
    ///     On mouse scroll event up.
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event parameters</param>
    private void OnScroll(object sender, MouseWheelEventArgs e)
    {
        try
        {
            //catch if hover combox
            if (e.OriginalSource is FrameworkElement { DataContext: OptionViewModel })
            {
                return;
            }

            //if holding shift, scroll left and right.
            if (Keyboard.IsKeyDown(Key.LeftShift) ||
                Keyboard.IsKeyDown(Key.RightShift))
            {
                if (HorizontalScrollBar.IsVisible)
                {
                    // Each wheel notch moves a fixed 10 units whatever the size of e.Delta; a
                    // positive delta (wheel up) moves toward Minimum, and the result is clamped to
                    // the bar's range.
                    HorizontalScrollBar.SetCurrentValue(RangeBase.ValueProperty, Clamp(HorizontalScrollBar.Value + (e.Delta > 0 ? -10 : 10),
                        HorizontalScrollBar.Minimum, HorizontalScrollBar.Maximum));
                    e.Handled = true;
                    return;
                }
            }

            // otherwise, scroll up and down.
            if (VerticalScrollBar.IsVisible)
            {
                VerticalScrollBar.SetCurrentValue(RangeBase.ValueProperty, Clamp(VerticalScrollBar.Value + (e.Delta > 0 ? -10 : 10),
                    VerticalScrollBar.Minimum, VerticalScrollBar.Maximum));
            }

            // The event is marked handled even when no bar is visible, so the inner scroll viewers
            // never scroll on their own.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            _logger.Log(LogType.Debug, null, null, ex, "There was an error while trying to set current value on scrollbar");
        }
    }


    /// <summary>
    ///     Handle cancel button click. Close the window without renaming.
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        CloseWindow();
    }

    /// <summary>
    /// Every close path goes through here so that the view model no longer holds references to this
    /// window.
    /// </summary>
    private void CloseWindow()
    {
        _viewModel.ViewModelException -= OnExceptionInViewModel;
        _viewModel.RenameCompleted -= OnRenameCompleted;
        Close();
    }

    /// <summary>
    ///     Clamp a value to the interval [min, max]. So result will be not less than min and not greater
    ///     than max.
    /// </summary>
    /// <param name="value">value</param>
    /// <param name="min">min alowed</param>
    /// <param name="max">max allowed</param>
    /// <returns>value between [min, max]</returns>
    private static double Clamp(double value, double min, double max)
    {
        if (value < min)
        {
            return min;
        }

        if (value > max)
        {
            return max;
        }

        return value;
    }
}
