/*
 * Adds an attached property that, when set on a ComboBox, creates a controller and stores it on
 * the box in a private attached property. The controller follows the box's DataContext and
 * subscribes to the large-list editor's ResultsUpdated. After each burst of updates it puts the
 * typed search text back into an emptied, focused edit box. It also turns a select-all in the edit
 * box into a caret at the end, and asks the view model for the next page when the dropdown is
 * scrolled near its bottom. Clearing the property detaches every handler and drops the view model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// Behaviors around the editable large-list <see cref="ComboBox"/> that the declarative
    /// bindings cannot express.
    /// </summary>
    /// <remarks>
    /// The editable <see cref="TextBox"/> is a template part, so it is located through its
    /// template part name, falling back to a search of the visual tree.
    /// </remarks>
    [ExcludeFromCodeCoverage]
    public static class LargeListComboBoxBehavior
    {
        /// <summary>
        /// Distance, in pixels, from the bottom of the dropdown at which the next page of
        /// results is loaded.
        /// </summary>
        private const double LoadMoreThresholdPx = 48;

        /// <summary>
        /// Setting this to true on a ComboBox creates the controller; setting it back to false
        /// detaches it. Elements that are not a ComboBox are ignored.
        /// </summary>
        public static readonly DependencyProperty AttachTypeaheadFixProperty =
            DependencyProperty.RegisterAttached(
                "AttachTypeaheadFix",
                typeof(bool),
                typeof(LargeListComboBoxBehavior),
                new PropertyMetadata(false, OnAttachTypeaheadFixChanged));

        /// <summary>
        /// Keeps the controller reachable so a later false value can find it and call Detach.
        /// </summary>
        private static readonly DependencyProperty ControllerProperty =
            DependencyProperty.RegisterAttached("Controller", typeof(TypeaheadController), typeof(LargeListComboBoxBehavior));

        public static bool GetAttachTypeaheadFix(DependencyObject obj)
        {
            return (bool)obj.GetValue(AttachTypeaheadFixProperty);
        }

        public static void SetAttachTypeaheadFix(DependencyObject obj, bool value)
        {
            obj.SetValue(AttachTypeaheadFixProperty, value);
        }

        private static void OnAttachTypeaheadFixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComboBox comboBox))
            {
                return;
            }

            // A true value creates a new controller even if one is already stored, and the earlier
            // controller is not detached.
            if (e.NewValue is bool attach && attach)
            {
                comboBox.SetValue(ControllerProperty, new TypeaheadController(comboBox));
            }
            else if (comboBox.GetValue(ControllerProperty) is TypeaheadController controller)
            {
                controller.Detach();
                comboBox.ClearValue(ControllerProperty);
            }
        }

        /// <summary>
        /// Owns every handler attached to one ComboBox, and to its edit box and view model, until
        /// Detach is called.
        /// </summary>
        private sealed class TypeaheadController
        {
            private readonly ComboBox _comboBox;
            private readonly ScrollChangedEventHandler _scrollHandler;
            private LargeListBlockEditorViewModel _viewModel;
            private TextBox _editableTextBox;
            /// <summary>
            /// Set while a resync is queued on the dispatcher, so further updates in the meantime
            /// queue nothing more.
            /// </summary>
            private bool _resyncPending;

            internal TypeaheadController(ComboBox comboBox)
            {
                _comboBox = comboBox;
                // Kept in a field so Detach removes the same delegate that AddHandler registered.
                _scrollHandler = OnDropDownScrollChanged;

                _comboBox.DataContextChanged += OnDataContextChanged;

                // Listens for the ScrollChanged routed event as it reaches the combo box.
                _comboBox.AddHandler(ScrollViewer.ScrollChangedEvent, _scrollHandler);

                // Loaded covers the case where the template is applied after the controller is attached.
                _comboBox.Loaded += OnComboBoxLoaded;

                // Binds the current DataContext at once, since DataContextChanged only fires for
                // later changes.
                Bind(_comboBox.DataContext as LargeListBlockEditorViewModel);
                HookEditableTextBox();
            }

            /// <summary>
            /// Undoes every subscription made in the constructor and HookEditableTextBox, and
            /// unsubscribes from the view model through Bind(null).
            /// </summary>
            internal void Detach()
            {
                _comboBox.DataContextChanged -= OnDataContextChanged;
                _comboBox.RemoveHandler(ScrollViewer.ScrollChangedEvent, _scrollHandler);
                _comboBox.Loaded -= OnComboBoxLoaded;

                if (_editableTextBox != null)
                {
                    _editableTextBox.SelectionChanged -= OnEditableTextSelectionChanged;
                }

                Bind(null);
            }

            private void OnComboBoxLoaded(object sender, RoutedEventArgs e)
            {
                HookEditableTextBox();
            }

            /// <summary>
            /// Safe to call repeatedly: it subscribes once, on the first call that finds a text
            /// box.
            /// </summary>
            private void HookEditableTextBox()
            {
                if (_editableTextBox != null)
                {
                    return;
                }

                _editableTextBox = _comboBox.Template?.FindName("PART_EditableTextBox", _comboBox) as TextBox
                    ?? FindEditableTextBox(_comboBox);

                if (_editableTextBox != null)
                {
                    _editableTextBox.SelectionChanged += OnEditableTextSelectionChanged;
                }
            }

            private static void OnEditableTextSelectionChanged(object sender, RoutedEventArgs e)
            {
                // Collapse a select-all into a caret at the end of the text.
                if (!(sender is TextBox textBox) || textBox.Text.Length <= 0 || textBox.SelectionLength != textBox.Text.Length)
                {
                    return;
                }

                // For "AB12" fully selected, this leaves an empty selection with the caret at
                // position 4.
                textBox.Select(textBox.Text.Length, 0);
            }

            private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                Bind(e.NewValue as LargeListBlockEditorViewModel);
            }

            /// <summary>
            /// The reference check stops a repeated DataContext from subscribing twice to
            /// ResultsUpdated.
            /// </summary>
            private void Bind(LargeListBlockEditorViewModel viewModel)
            {
                if (ReferenceEquals(_viewModel, viewModel))
                {
                    return;
                }

                if (_viewModel != null)
                {
                    _viewModel.ResultsUpdated -= OnResultsUpdated;
                }

                _viewModel = viewModel;

                if (_viewModel != null)
                {
                    _viewModel.ResultsUpdated += OnResultsUpdated;
                }
            }

            private void OnResultsUpdated(object sender, System.EventArgs e)
            {
                // Coalesce bursts (e.g. rapid appends while scrolling) into one resync pass.
                if (_resyncPending)
                {
                    return;
                }

                _resyncPending = true;

                // Input priority defers the work until the current dispatcher work is done, so one
                // pass handles every update raised before it runs.
                _comboBox.Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(() =>
                {
                    _resyncPending = false;
                    ResyncEditableText();
                }));
            }

            /// <summary>
            /// Acts only when the edit box is focused and empty while the view model still holds
            /// search text. For example, with the box emptied and SearchText "AB", the box gets
            /// "AB" with the caret after "B".
            /// </summary>
            private void ResyncEditableText()
            {
                if (_viewModel == null)
                {
                    return;
                }

                HookEditableTextBox();

                var textBox = _editableTextBox;

                if (textBox == null || !textBox.IsFocused)
                {
                    return;
                }

                if (textBox.Text.Length == 0 && _viewModel.SearchText.Length > 0)
                {
                    textBox.Text = _viewModel.SearchText;
                    textBox.Select(textBox.Text.Length, 0);
                }
            }

            /// <summary>
            /// Depth-first with a stack. All children of a node are tested before any is searched
            /// further, and the first TextBox met is returned; null means none was found.
            /// </summary>
            private static TextBox FindEditableTextBox(DependencyObject root)
            {
                var pending = new System.Collections.Generic.Stack<DependencyObject>();
                pending.Push(root);

                while (pending.Count > 0)
                {
                    var current = pending.Pop();
                    var childCount = VisualTreeHelper.GetChildrenCount(current);

                    for (var i = 0; i < childCount; i++)
                    {
                        var child = VisualTreeHelper.GetChild(current, i);

                        if (child is TextBox textBox)
                        {
                            return textBox;
                        }

                        pending.Push(child);
                    }
                }

                return null;
            }

            /// <summary>
            /// async void because it is an event handler. LoadMoreAsync itself does nothing while a
            /// page is loading or when no more results exist.
            /// </summary>
            private async void OnDropDownScrollChanged(object sender, ScrollChangedEventArgs e)
            {
                // Only a downward scroll can move the viewport towards the end of the results.
                if (e.VerticalChange <= 0)
                {
                    return;
                }

                // With an extent of 2000, a viewport of 400 and the 48 px threshold, the next page
                // loads once VerticalOffset reaches 1552.
                if (_viewModel != null && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight - LoadMoreThresholdPx)
                {
                    await _viewModel.LoadMoreAsync();
                }
            }
        }
    }
}
