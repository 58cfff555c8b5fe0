/*
 * Lets the user type or browse to a project file with the .ipj extension and writes the choice to
 * application settings when OK is pressed. A nested view model loads the stored path, decides
 * whether it is valid and derives the folder the browse dialog starts in. The dialog exposes the
 * chosen path through ProjectFile. A path is valid only when it can be turned into a FileInfo, the
 * file exists and its extension is .ipj in any letter case.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Microsoft.Win32;

namespace Melvitia.Applications.Tray.Dialogs
{
    public partial class SelectInventorProjectFileDialog
    {
        private readonly ViewModel _viewModel;

        internal SelectInventorProjectFileDialog(ISettingsSaver settingsSaver)
        {
            _viewModel = new ViewModel(settingsSaver);

            InitializeComponent();

            DataContext = _viewModel;

            // Moving focus to the next element puts keyboard focus on the first focusable control
            // in tab order.
            Loaded += (sender, e) => MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }

        public string ProjectFile => _viewModel.ProjectFile;

        private void BrowseButton_Clicked(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            // Only a path that passes validation is preselected; otherwise the browser opens in
            // the derived Directory, or in its own default when Directory is null.
            if (_viewModel.IsProjectFileValid())
                dialog.FileName = _viewModel.ProjectFile;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.InitialDirectory = _viewModel.Directory;
            dialog.Filter = Properties.Resources.SelectInventorProjectFileFilter;
            if (dialog.ShowDialog(this) == true)
                _viewModel.ProjectFile = dialog.FileName;
        }

        private void OkButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Settings are saved before DialogResult is set, because setting DialogResult on a
            // modal window closes it.
            _viewModel.SaveSettings();
            DialogResult = true;
        }

        private sealed class ViewModel : INotifyPropertyChanged
        {
            private readonly ISettingsSaver _settingsSaver;
            private string _projectFile = string.Empty;

            public event PropertyChangedEventHandler PropertyChanged;

            public ViewModel(ISettingsSaver settingsSaver)
            {
                _settingsSaver = settingsSaver;

                ProjectFile = Settings.Default.InventorProjectFile;
            }

            public string ProjectFile
            {
                get { return _projectFile; }
                // IsDataValid is named as well because it is computed from ProjectFile and changes
                // with it.
                set { PropertyChanged.ChangeValueAndNotify(this, ref _projectFile, value, nameof(ProjectFile), nameof(IsDataValid)); }
            }

            /// <summary>
            /// Uses the folder of a valid project file; otherwise it treats ProjectFile itself as a
            /// folder path. For example, an existing "C:\Work" returns "C:\Work", while a missing
            /// "C:\Work\a.ipj" becomes a DirectoryInfo for that whole path, which does not exist,
            /// so the result is null.
            /// </summary>
            internal string Directory
            {
                get
                {
                    var directoryInfo = GetValidDirectoryInfo();
                    if (directoryInfo == null || !directoryInfo.Exists)
                        return null;
                    return directoryInfo.FullName;
                }
            }

            public bool IsDataValid => IsProjectFileValid();

            public bool IsProjectFileValid() => GetValidProjectFileInfo() != null;

            private FileInfo GetValidProjectFileInfo()
            {
                if (string.IsNullOrEmpty(ProjectFile))
                    return null;

                var file = TryCreateFileInfo(ProjectFile);
                // For example, an existing "C:\p\A.IPJ" passes because the extension check ignores
                // case, while an existing "C:\p\a.txt" returns null.
                if (!(file != null && file.Exists && file.Extension.Equals(".ipj", StringComparison.OrdinalIgnoreCase)))
                    return null;

                return file;
            }

            private DirectoryInfo GetValidDirectoryInfo()
            {
                var projectFileInfo = GetValidProjectFileInfo();
                if (projectFileInfo != null)
                    return projectFileInfo.Directory;

                return GetValidDirectoryInfo(ProjectFile);
            }

            private static DirectoryInfo GetValidDirectoryInfo(string path)
            {
                if (string.IsNullOrEmpty(path))
                    return null;

                return TryCreateDirectoryInfo(path);
            }

            /// <summary>
            /// Exceptions that the DirectoryInfo constructor raises for malformed, too long,
            /// unsupported or forbidden paths become null, so a bad path reads as invalid. Any
            /// other exception is rethrown.
            /// </summary>
            private static DirectoryInfo TryCreateDirectoryInfo(string path)
            {
                try
                {
                    return new DirectoryInfo(path);
                }
                catch (Exception x)
                {
                    if (x is System.Security.SecurityException ||
                        x is ArgumentException ||
                        x is PathTooLongException ||
                        x is NotSupportedException)
                        return null;
                    throw;
                }
            }

            /// <summary>
            /// Works the same way as TryCreateDirectoryInfo, and also maps
            /// UnauthorizedAccessException to null.
            /// </summary>
            private static FileInfo TryCreateFileInfo(string file)
            {
                try
                {
                    return new FileInfo(file);
                }
                catch (Exception x)
                {
                    if (x is System.Security.SecurityException ||
                        x is ArgumentException ||
                        x is UnauthorizedAccessException ||
                        x is PathTooLongException ||
                        x is NotSupportedException)
                        return null;
                    throw;
                }
            }

            /// <summary>
            /// Copies the current path into the settings object and then has the injected saver
            /// persist them.
            /// </summary>
            public void SaveSettings()
            {
                Settings.Default.InventorProjectFile = ProjectFile;
                _settingsSaver.Save();
            }
        }
    }
}
