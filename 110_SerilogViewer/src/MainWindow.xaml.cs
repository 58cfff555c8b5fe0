/*
 * Hosts a viewer for a log file that a LogFileMonitor reads, with a grid named MasterGrid showing
 * its entries and a nested view model that filters them. The window switches files through an open
 * dialog or by drag and drop. It adds and removes grid columns bound to individual log item
 * properties. It saves column layout, filters, display toggles and window placement as JSON in
 * user settings, and restores them once the native window exists. The view model wraps the
 * monitor's items in a filtered collection view, and any change to the filter list or to a filter
 * re-runs that filter and updates the item count text. File dialogs stay in the window and reach
 * the view model as delegates that return a path, or null when the user cancels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;
using Newtonsoft.Json;
using SerilogViewer.Currency;
using SerilogViewer.Models;
using SerilogViewer.Properties;
using SerilogViewer.Win32Utils;
using SerilogViewer.WpfUtils;
namespace SerilogViewer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Static so that the header context menus built in CreateCustomColumn carry the same
        /// command instance the window handles in RemovePropertyColumnExecuted.
        /// </summary>
        public static RoutedCommand RemovePropertyColumnCommand = new RoutedCommand();
        public static RoutedCommand AddPropertyColumnCommand = new RoutedCommand();

        /// <summary>
        /// Serves both as the DataContext for bindings and as the source and target of the saved
        /// view settings.
        /// </summary>
        private ViewModel _viewModel;
        private LogFileMonitor _monitor;

        /// <summary>
        /// Only loads the XAML; the monitor, the view model and the event hookups come from the
        /// constructor that takes a log file, which LoadViewSettings relies on.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        public MainWindow(string logFile) : this()
        {
            // The monitor is created even for a null path; opening or dropping a file later
            // retargets it through SetLogFile instead of creating a new one.
            _monitor = new LogFileMonitor(logFile);
            DataContext = _viewModel = new ViewModel(_monitor, GetExportFiltersFileName, GetImportFiltersFileName);
            // The window subscribes to the filtered view rather than the raw items, so
            // re-filtering also reaches Items_CollectionChanged.
            _viewModel.Items.CollectionChanged += Items_CollectionChanged;
            _viewModel.PropertyChanged += viewModel_PropertyChanged;
            SetTitle();
            Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Settings are restored here because WindowInteropHelper yields a usable handle only after
        /// the source is initialized, and WindowPlacement needs that handle before the window is
        /// first shown.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            LoadViewSettings();
        }

        private void OpenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancelling the dialog keeps the current file and title.
            var dialog = new OpenFileDialog
                         {
                             DefaultExt = ".log",
                             Filter = "Log files (.log)|*.log"
                         };

            if (dialog.ShowDialog() == true)
            {
                _monitor.SetLogFile(dialog.FileName);
                SetTitle();
            }
        }

        /// <summary>
        /// Looks for the column whose header equals the property name passed by the header's
        /// context menu; when none matches, nothing changes.
        /// </summary>
        private void RemovePropertyColumnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var propertyName = e.Parameter as string;
            var column = MasterGrid.Columns.FirstOrDefault(c => c.Header != null && c.Header.Equals(propertyName));

            if (column != null)
            {
                MasterGrid.Columns.Remove(column);
            }
        }

        private void AddPropertyColumnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The selected property's Key is null when nothing is selected, and the empty check
            // below turns that into a no-op.
            var propertyName = _viewModel.SelectedProperty.Key;

            // A column is added only when no column, built-in or custom, already has this header,
            // so each property appears at most once.
            if (!string.IsNullOrEmpty(propertyName) &&
                !MasterGrid.Columns.Any(c => c.Header != null && c.Header.Equals(propertyName)))
            {
                MasterGrid.Columns.Add(CreateCustomColumn(propertyName));
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            SaveViewSettings();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Scrolls to the newest entry by reaching the DataGrid's ScrollViewer through its
            // template: the first visual child is expected to be a Decorator whose Child is the
            // ScrollViewer; if either cast fails, no scrolling happens.
            if (_viewModel.EnableAutoScrolling && MasterGrid.Items.Count > 0)
            {
                var border = VisualTreeHelper.GetChild(MasterGrid, 0) as Decorator;

                if (border != null)
                {
                    var scrollViewer = border.Child as ScrollViewer;

                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the settings as soon as auto-scrolling changes, so the choice persists even
        /// without a normal close.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("EnableAutoScrolling"))
            {
                SaveViewSettings();
            }
        }

        private void Window_DragOver(object sender, DragEventArgs e)
        {
            // Shows the copy cursor only when GetDragDropFilePath accepts the dragged data, so
            // drops the window cannot use are refused visibly.
            e.Effects = GetDragDropFilePath(e) == null
                            ? DragDropEffects.None
                            : DragDropEffects.Copy;
            e.Handled = true;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            var filePath = GetDragDropFilePath(e);

            if (filePath != null)
            {
                _monitor.SetLogFile(filePath);
                SetTitle();
            }
        }

        private string GetImportFiltersFileName()
        {
            return GetFiltersFileName("Import Filters", true);
        }

        private string GetExportFiltersFileName()
        {
            return GetFiltersFileName("Export Filters", false);
        }

        /// <summary>
        /// Import passes true, so the user must pick an existing file; export passes false, so a
        /// new file name can be typed. A null return tells the view model the user cancelled.
        /// </summary>
        private string GetFiltersFileName(string title, bool ensureFileExists)
        {
            var dialog = new OpenFileDialog
                         {
                             Title = title,
                             AddExtension = true,
                             CheckFileExists = ensureFileExists,
                             CheckPathExists = ensureFileExists,
                             DefaultExt = "LogFilter",
                             Filter = "Filters (*.LogFilter)|*.LogFilter|All files (*.*)|*.*",
                             FilterIndex = 0
                         };

            if (dialog.ShowDialog(this) == true)
            {
                return dialog.FileName;
            }

            return null;
        }

        private void SaveViewSettings()
        {
            // Each column is stored by its current DisplayIndex and header text; a header that is
            // not a string is saved with a null name.
            var viewState = new ViewState
                            {
                                Columns = MasterGrid.Columns
                                                    .Select(c => new GridColumn { Index = c.DisplayIndex, Name = c.Header as string })
                                                    .ToArray(),
                                Filters = _viewModel.Filters?.ToArray(),
                                EnableAutoScrolling = _viewModel.EnableAutoScrolling,
                                ShowPerformanceLogBeginAndEnd = _viewModel.ShowPerformanceLogBeginAndEnd
                            };

            // The whole view state becomes one JSON string in the settings, and Save writes it
            // together with the window placement.
            Settings.Default.ViewState = JsonConvert.SerializeObject(viewState);
            Settings.Default.WindowPlacement = WindowPlacement.GetPlacement(new WindowInteropHelper(this).Handle);
            Settings.Default.Save();
        }

        /// <summary>
        /// Placement is restored first, then the JSON; an empty setting or a JSON null stops here,
        /// so filters, columns and toggles keep their defaults.
        /// </summary>
        private void LoadViewSettings()
        {
            WindowPlacement.SetPlacement(new WindowInteropHelper(this).Handle, Settings.Default.WindowPlacement);

            var json = Settings.Default.ViewState;

            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            var viewState = JsonConvert.DeserializeObject<ViewState>(json);

            if (viewState == null)
            {
                return;
            }

            _viewModel.SetFilters(viewState.Filters);

            if (viewState.Columns != null)
            {
                foreach (var savedColumn in viewState.Columns)
                {
                    // A saved column is matched to an existing one by header text; unmatched names
                    // are treated as property columns and recreated.
                    var column = MasterGrid.Columns.FirstOrDefault(c => c.Header != null && c.Header.Equals(savedColumn.Name));

                    if (column != null)
                    {
                        if (column.DisplayIndex != savedColumn.Index)
                        {
                            // The index is clamped to the last valid position; for example, with 4
                            // columns a saved index of 7 becomes 3.
                            column.DisplayIndex = Math.Min(savedColumn.Index, MasterGrid.Columns.Count - 1);
                        }
                    }
                    else
                    {
                        var newColumn = CreateCustomColumn(savedColumn.Name);
                        // The clamp uses the count before the add, so with 5 columns a saved index
                        // of 9 becomes 5, which is the last position once the column is added.
                        newColumn.DisplayIndex = Math.Min(savedColumn.Index, MasterGrid.Columns.Count);
                        MasterGrid.Columns.Add(newColumn);
                    }
                }
            }

            // If the stored value differs from the current one, the setter raises PropertyChanged
            // and viewModel_PropertyChanged saves the settings again during loading.
            _viewModel.EnableAutoScrolling = viewState.EnableAutoScrolling;
            _viewModel.ShowPerformanceLogBeginAndEnd = viewState.ShowPerformanceLogBeginAndEnd;
        }

        private void SetTitle()
        {
            // The title is the executable's file name without its extension, followed by the log
            // path when a file is open.
            var applicationName = Path.GetFileNameWithoutExtension(Assembly.GetCallingAssembly().Location);

            if (string.IsNullOrEmpty(_monitor.LogFile))
            {
                Title = applicationName ?? "";
                return;
            }

            Title = applicationName + " - " + _monitor.LogFile;
        }

        private DataGridTextColumn CreateCustomColumn(string propertyName)
        {
            // The indexer path binds each row's cell to that key in the item's Properties, so one
            // column serves any property name.
            var binding = new Binding("Properties[" + propertyName + "]");
            var headerStyle = new Style { TargetType = typeof(DataGridColumnHeader) };

            // Each custom column gets a header context menu whose Remove item sends the property
            // name to RemovePropertyColumnCommand; the underscore in the header marks the access
            // key.
            headerStyle.Setters.Add(new Setter
                                    {
                                        Property = FrameworkElement.ContextMenuProperty,
                                        Value = new ContextMenu
                                                {
                                                    Items =
                                                    {
                                                        new MenuItem
                                                        {
                                                            Header = "_Remove",
                                                            Command = RemovePropertyColumnCommand,
                                                            CommandParameter = propertyName
                                                        }
                                                    }
                                                }
                                    });

            return new DataGridTextColumn
                   {
                       Header = propertyName,
                       Binding = binding,
                       HeaderStyle = headerStyle
                   };
        }

        private string GetDragDropFilePath(DragEventArgs eventArgs)
        {
            // Only a drop of exactly one existing file is accepted; several files, a folder or a
            // missing path yield null.
            if (eventArgs.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                var files = eventArgs.Data.GetData(DataFormats.FileDrop, true) as string[];

                if (files != null && files.Length == 1 && File.Exists(files[0]))
                {
                    return files[0];
                }
            }

            return null;
        }

        /// <summary>
        /// View model bound by the window: it exposes the filtered items, the filter editing
        /// fields, the toggles and the commands. The count and size texts update whenever the
        /// monitor's items change.
        /// </summary>
        public class ViewModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public TaskScheduler _uiContext = TaskScheduler.FromCurrentSynchronizationContext();

            private LogFileMonitor _monitor;
            private ICollectionView _items;
            private KeyValuePair<string, string> _selectedProperty;
            private string _newFilterProperty;
            private string _newFilterValue;
            private FilterOperator _newFilterOperator;
            private ObservableCollection<Filter> _filters = new ObservableCollection<Filter>();
            private bool _enableAutoScrolling;
            private readonly Func<string> _getExportFiltersFileName;
            private readonly Func<string> _getImportFiltersFileName;

            public ViewModel(LogFileMonitor logFileMonitor, Func<string> getExportFiltersFileName, Func<string> getImportFiltersFileName)
            {
                _monitor = logFileMonitor;
                // The default view is shared for this collection, and the Filter predicate
                // assigned below runs for every item on each refresh.
                _items = CollectionViewSource.GetDefaultView(_monitor?.Items);
                _items.Filter = Filter;
                _getExportFiltersFileName = getExportFiltersFileName;
                _getImportFiltersFileName = getImportFiltersFileName;

                ClearCommand = new RelayCommand(Clear);
                AddFilterCommand = new RelayCommand(AddFilter, CanAddFilter);
                ClearAllFiltersCommand = new RelayCommand(ClearAllFilters);
                ClearSelectedFilterCommand = new RelayCommand(ClearSelectedFilter, CanClearSelectedFilter);
                ExportFiltersCommand = new RelayCommand(ExportFilters, CanExportFilters);
                ImportFiltersCommand = new RelayCommand(ImportFilters);
                CopyPropertyValueCommand = new RelayCommand(CopyPropertyValue, IsPropertySelected);
                EnableAutoScrollingCommand = new RelayCommand(EnableAutoScrollingExecuted);
                ShowPerformanceLogBeginAndEndCommand = new RelayCommand(ShowPerformanceLogBeginAndEndExecuted);
                ExitCommand = new RelayCommand(Exit);
                // Set after the commands exist; the window subscribes to PropertyChanged only
                // after construction, so this initial change does not trigger a settings save.
                EnableAutoScrolling = true;

                // The count and file size are computed on read, so they only need change
                // notifications here.
                _monitor.Items.CollectionChanged += (sender, args) =>
                                              {
                                                  NotifyPropertyChanged("NumberOfItems");
                                                  NotifyPropertyChanged("FileSize");
                                              };
            }

            #region Commands

            public ICommand ClearCommand { get; }
            public ICommand AddFilterCommand { get; }
            public ICommand ClearSelectedFilterCommand { get; }
            public ICommand ClearAllFiltersCommand { get; }
            public ICommand ExportFiltersCommand { get; }
            public ICommand ImportFiltersCommand { get; }
            public ICommand CopyPropertyValueCommand { get; }
            public ICommand EnableAutoScrollingCommand { get; }
            public ICommand ShowPerformanceLogBeginAndEndCommand { get; }
            public ICommand ExitCommand { get; }

            #endregion

            #region Bindable Properties

            public ICollectionView Items
            {
                get { return _items; }
            }

            public string NewFilterProperty
            {
                get { return _newFilterProperty; }
                set
                {
                    _newFilterProperty = value;
                    NotifyPropertyChanged("NewFilterProperty");
                }
            }

            public string NewFilterValue
            {
                get { return _newFilterValue; }
                set
                {
                    _newFilterValue = value;
                    NotifyPropertyChanged("NewFilterValue");
                }
            }

            public FilterOperator NewFilterOperator
            {
                get { return _newFilterOperator; }
                set
                {
                    _newFilterOperator = value;
                    NotifyPropertyChanged("NewFilterOperator");
                }
            }

            public bool EnableAutoScrolling
            {
                get { return _enableAutoScrolling; }
                set
                {
                    // Raising the event only on a real change keeps the window from saving
                    // settings for assignments that change nothing.
                    if (_enableAutoScrolling != value)
                    {
                        _enableAutoScrolling = value;
                        NotifyPropertyChanged("EnableAutoScrolling");
                    }
                }
            }

            public bool ShowPerformanceLogBeginAndEnd
            {
                // Stored in the monitor rather than here, so the monitor itself decides which
                // entries it provides.
                get { return _monitor.ShowPerformanceLogBeginAndEnd; }
                set
                {
                    if (_monitor.ShowPerformanceLogBeginAndEnd != value)
                    {
                        _monitor.ShowPerformanceLogBeginAndEnd = value;
                        NotifyPropertyChanged("ShowPerformanceLogBeginAndEnd");
                    }
                }
            }

            public string NumberOfItems
            {
                get
                {
                    // Returns empty text when the monitor has no items. With filters, both counts
                    // are shown: 120 items of which 15 pass becomes "120 (15) Items". Counting the
                    // passing items enumerates the filtered view.
                    var count = _monitor.Items.Count;

                    if (count == 0)
                    {
                        return string.Empty;
                    }

                    if (_filters.Any())
                    {
                        return String.Format("{0} ({1}) Items", count, _items.Cast<LogItem>().Count());
                    }

                    return String.Format("{0} Items", count);
                }
            }

            public string FileSize
            {
                // Formats the monitor's byte count with the Windows shell helper in NativeMethods.
                get { return NativeMethods.ToFormattedFileSize(_monitor.FileSize); }
            }

            public ObservableCollection<Filter> Filters
            {
                get { return _filters; }
            }

            public IEnumerable<FilterOperator> FilterOperators
            {
                get { return FilterOperator.AllFilters; }
            }

            public KeyValuePair<string, string> SelectedProperty
            {
                get { return _selectedProperty; }
                set
                {
                    // Selecting a property pre-fills the new-filter fields with its key, its value
                    // and the Equals operator, so one step after selection adds an exact-match
                    // filter.
                    _selectedProperty = value;
                    NewFilterProperty = _selectedProperty.Key;
                    NewFilterValue = _selectedProperty.Value;
                    NewFilterOperator = FilterOperators.First(f => f.Filter == EFilterOperator.Equals);
                }
            }

            public Filter SelectedFilter
            {
                get;
                set;
            }

            #endregion

            /// <summary>
            /// Replaces the current filters with the given ones and subscribes to each so that
            /// later edits re-filter the view; null just clears the list.
            /// </summary>
            public void SetFilters(IEnumerable<Filter> filters)
            {
                ClearAllFilters();

                if (filters != null)
                {
                    foreach (var filter in filters)
                    {
                        filter.PropertyChanged += Filter_PropertyChanged;
                        _filters.Add(filter);

                        NotifyPropertyChanged("NumberOfItems");
                    }
                }

                Refresh();
            }

            private void Clear()
            {
                _monitor.Clear();
            }

            private void Exit()
            {
                Application.Current.Shutdown(0);
            }

            /// <summary>
            /// Auto-scrolling is switched off while the view re-filters so the reset it raises does
            /// not jump the grid to the end, then the previous value is restored. When it was on,
            /// each refresh changes it twice, and the window saves its settings both times.
            /// </summary>
            private void Refresh()
            {
                var enableAutoScrolling = EnableAutoScrolling;

                EnableAutoScrolling = false;
                _items.Refresh();
                EnableAutoScrolling = enableAutoScrolling;

                NotifyPropertyChanged("NumberOfItems");
            }

            private void AddFilter()
            {
                // The operator is kept after adding while property and value are cleared, so
                // CanAddFilter stays false until both are entered again.
                var filter = new Filter(NewFilterProperty, NewFilterOperator, NewFilterValue);
                filter.PropertyChanged += Filter_PropertyChanged;
                _filters.Add(filter);

                NewFilterValue = null;
                NewFilterProperty = null;

                Refresh();
            }

            private bool CanAddFilter()
            {
                // All three fields are required, which also keeps the Filter predicate from
                // meeting a null operator on filters added here.
                return !string.IsNullOrEmpty(NewFilterProperty) && !string.IsNullOrEmpty(NewFilterValue) && NewFilterOperator != null;
            }

            private void ClearAllFilters()
            {
                _filters.Clear();
                Refresh();
            }

            private void ImportFilters()
            {
                // A null or empty path means the user cancelled the dialog.
                var fileName = _getImportFiltersFileName.Invoke();

                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                try
                {
                    // The file is read and parsed before the list is cleared, so a missing or
                    // malformed file leaves the current filters untouched; the empty catch
                    // discards the error.
                    var filters = JsonConvert.DeserializeObject<Filter[]>(System.IO.File.ReadAllText(fileName));

                    _filters.Clear();

                    foreach (var filter in filters)
                    {
                        _filters.Add(filter);
                    }

                    Refresh();
                }
                catch
                {
                }
            }

            private void ExportFilters()
            {
                var fileName = _getExportFiltersFileName.Invoke();
            
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                // Writes the filters as a JSON array, replacing any existing file with that name.
                var filters = JsonConvert.SerializeObject(_filters.ToArray());
                System.IO.File.WriteAllText(fileName, filters);
            }

            private bool CanExportFilters()
            {
                return _filters.Any();
            }

            private void ClearSelectedFilter()
            {
                // With nothing selected this only re-filters; otherwise the selection is cleared
                // along with the removed filter.
                if (SelectedFilter != null)
                {
                    _filters.Remove(SelectedFilter);
                    SelectedFilter = null;
                }

                Refresh();
            }

            private bool CanClearSelectedFilter()
            {
                return SelectedFilter != null;
            }

            private bool IsPropertySelected()
            {
                // A default KeyValuePair has a null Key, which is how "no property selected" is
                // detected.
                return _selectedProperty.Key != null;
            }

            private void CopyPropertyValue()
            {
                Clipboard.SetText(_selectedProperty.Value);
            }

            private void EnableAutoScrollingExecuted()
            {
                EnableAutoScrolling = !EnableAutoScrolling;
            }

            private void ShowPerformanceLogBeginAndEndExecuted()
            {
                ShowPerformanceLogBeginAndEnd = !ShowPerformanceLogBeginAndEnd;
            }
            
            /// <summary>
            /// Keeps an item only if it passes every filter in order, stopping at the first
            /// failure; anything that is not a LogItem is hidden. Filters with a null Property are
            /// skipped, and operators other than Equals, NotEquals and IsOneOf place no
            /// restriction.
            /// </summary>
            private bool Filter(object item)
            {
                var logItem = item as LogItem;

                if (logItem == null)
                {
                    return false;
                }

                var result = true;
                // Property lookup ignores case, so a filter on "level" matches a property named
                // "Level".
                var properties = logItem.Properties
                                        .ToDictionary(k => k.Key,
                                                      k => k.Value,
                                                      StringComparer.OrdinalIgnoreCase);
                const string messageKey = "Message";

                // Make sure that the Message is included in the list of properties we filter on.
                if (!properties.ContainsKey(messageKey))
                {
                    properties.Add(messageKey, logItem.Message);
                }

                // Run each filter
                foreach (var filter in _filters)
                {
                    // A filter without a property name restricts nothing.
                    if (filter.Property == null)
                    {
                        continue;
                    }

                    string propertyValue = null;
                    properties.TryGetValue(filter.Property, out propertyValue);

                    var propertyValues = new List<string>();
                    // For Tags, each comma- or line-separated tag is a separate candidate: "a,
                    // b\r\nc" gives "a", "b" and "c". The Tags property must still exist in the
                    // dictionary, because the operators below check propertyValue for null.
                    if (filter.Property.Equals("Tags"))
                    {
                        propertyValues.AddRange(logItem.Tags.Replace("\r\n", ",")
                                                  .Split(',').Select(t => t.Trim()));
                    }
                    else
                    {
                        propertyValues.Add(propertyValue);
                    }

                    if (filter.FilterOperator.Filter == EFilterOperator.Equals)
                    {
                        // Equals passes when the property exists and any candidate equals the
                        // filter value, ignoring case.
                        if (propertyValue != null && propertyValues.Contains(filter.Value, StringComparer.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (filter.FilterOperator.Filter == EFilterOperator.NotEquals)
                    {
                        // NotEquals passes when the property is missing or no candidate equals the
                        // filter value.
                        if (propertyValue == null || !propertyValues.Contains(filter.Value, StringComparer.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (filter.FilterOperator.Filter == EFilterOperator.IsOneOf)
                    {
                        // IsOneOf splits the filter value on commas: with "Error, Warning", a
                        // property value of "warning" passes and "Info" fails.
                        var filterParts = filter.Value.Split(',').Select(f => f.Trim()).ToArray();

                        if (propertyValue == null || !propertyValues.Any(v => filterParts.Contains(v, StringComparer.OrdinalIgnoreCase)))
                        {
                            result = false;
                            break;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// A constant string "true", not a boolean.
            /// </summary>
            public string ShouldWrap
            {
                get { return "true"; }
            }

            /// <summary>
            /// Any edit to a filter re-runs filtering across all items.
            /// </summary>
            private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Refresh();
            }

            // This method is called by the Set accessor of each property.
            // The CallerMemberName attribute that is applied to the optional propertyName
            // parameter causes the property name of the caller to be substituted as an argument.
            // ReSharper disable once OptionalParameterHierarchyMismatch
            private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }

    /// <summary>
    /// Platform calls into the Windows shell library, used to format byte counts for display.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern Int64 StrFormatByteSize(Int64 fileSize, [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder buffer, Int32 bufferSize);

        /// <summary>
        /// A simple wrapper around out StrFormatByteSize extern call. Convert a given long value into a "friendly" string such as 4.2 MB
        /// </summary>
        public static string ToFormattedFileSize(long fileSize)
        {
            // The same 20 is used as the buffer capacity and as the size passed to the native
            // call, and the call's return value is ignored in favour of the buffer's text.
            var sb = new System.Text.StringBuilder(20);
            StrFormatByteSize(fileSize, sb, 20);
            return sb.ToString();
        }
    }
}
