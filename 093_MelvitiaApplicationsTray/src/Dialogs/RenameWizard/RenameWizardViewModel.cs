using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.Weave.Wpf.Commands;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// ViewModel for the RenameWizard. This class is responsible for managing the state and logic of the RenameWizardView.
    /// </summary>
    public sealed class RenameWizardViewModel : NotifyPropertyChangedBase
    {
        private readonly NamingStandardRuleConfiguration _namingStandardConfiguration;
        private readonly string _namingStandardFormat;
        private bool _hasInvalidFiles;
        private string _errorMessage;

        public string Name
        {
            get => _namingStandardConfiguration.Name;
        }

        public string Description
        {
            get => _namingStandardConfiguration.Description;
        }

        /// <summary>
        /// Gets the delimiter that separates the parts of a file name in the naming standard.
        /// </summary>
        public string Delimiter
        {
            get => _namingStandardConfiguration.Schema.Delimiter;
        }

        /// <summary>
        /// Gets the naming standard format that is a string representation of the naming standard schema.
        /// The format specifies how the file name should be constructed based on the defined rules.
        /// This format is used to visually guide the user on how to construct valid file names.
        /// </summary>
        public string Format
        {
            get => _namingStandardFormat;
        }

        /// <summary>
        /// Gets a collection of files that are subject to renaming.
        /// These files will be processed and renamed according to the naming standard format and rules defined in the
        /// view model.
        /// </summary>
        public ObservableCollection<FileNameEditorViewModel> FilesToRename { get; } = [];

        /// <summary>
        /// Gets a collection of headers for the naming standard.
        /// These headers correspond to the part names defined in the naming standard schema.
        /// The headers help the user understand the structure of the file name and guide them in constructing valid
        /// names.
        /// </summary>
        public ObservableCollection<HeaderViewModel> Headers { get; } = [];

        /// <summary>
        /// Gets or sets a value indicating whether the files to rename contain invalid entries.
        /// This property is used to enable or disable the rename action based on the validity of the files.
        /// </summary>
        public bool HasInvalidFiles
        {
            get => _hasInvalidFiles;
            private set => SetField(ref _hasInvalidFiles, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetField(ref _errorMessage, value);
        }

        #region Events

        /// <summary>
        /// Occurs when an exception is thrown within the view model and should be routed to the host.
        /// </summary>
        public event EventHandler<ViewModelExceptionEventArgs> ViewModelException = (_, _) => { };

        /// <summary>
        /// Occurs when renaming completes successfully and the dialog should close with an OK result.
        /// </summary>
        public event EventHandler<EventArgs> RenameCompleted = (_, _) => { };

        #endregion

        #region Command Bindings

        /// <summary>
        /// Gets the command used to rename the files based on the naming standard and the user's input.
        /// This command is typically bound to the "Rename" button in the UI.
        /// </summary>
        public RelayCommand<IEnumerable<FileNameEditorViewModel>> RenameFilesCommand { get; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameWizardViewModel"/> class.
        /// </summary>
        /// <param name="namingStandardConfiguration">The naming standard configuration used for validation and formatting.</param>
        /// <param name="filesToRename">The set of files that are subject to renaming.</param>
        /// <param name="ruleFormatBuilder">Builds the structural format string from the naming standard.</param>
        /// <param name="largeListSearch">Search interface for large lists.</param>
        /// <exception cref="ArgumentNullException">Thrown when a required dependency or argument is not provided.</exception>
        public RenameWizardViewModel(
            NamingStandardRuleConfiguration namingStandardConfiguration,
            IEnumerable<string> filesToRename,
            IRuleFormatBuilder ruleFormatBuilder,
            ILargeListItemSearch largeListSearch)
        {
            Check.IsNotNull(namingStandardConfiguration, nameof(namingStandardConfiguration));
            Check.IsNotNull(filesToRename, nameof(filesToRename));
            Check.IsNotNull(ruleFormatBuilder, nameof(ruleFormatBuilder));

            _namingStandardConfiguration = namingStandardConfiguration;

            // Every editor receives the schema's delimiter and fields, and the same two callbacks,
            // so a change in any file re-runs the aggregate validation below.
            foreach (var file in filesToRename)
            {
                FilesToRename.Add(new FileNameEditorViewModel(file,
                                                              namingStandardConfiguration.Schema.Delimiter,
                                                              namingStandardConfiguration.Schema.Fields,
                                                              largeListSearch,
                                                              EditorValidationStateChanged,
                                                              OnErrorOccurred));
            }

            foreach (var header in namingStandardConfiguration.Schema.Fields.Select(s => s))
            {
                // A header is marked as required exactly when its field is not Optional.
                Headers.Add(new HeaderViewModel(header.Name, !header.Optional));
            }

            _namingStandardFormat = ruleFormatBuilder.BuildFormatFromNamingStandard(namingStandardConfiguration);

            // The field is set directly, without raising a change notification, before the first
            // aggregate validation runs.
            _errorMessage = string.Empty;
            UpdateErrorMessage();

            // The command is created last, so callbacks fired while editors are built above find
            // it null; EditorValidationStateChanged allows for this with ?. .
            RenameFilesCommand = new RelayCommand<IEnumerable<FileNameEditorViewModel>>(OnRenameFiles, CanRenameFilesExecute);
        }

        #region Command Methods

        /// <summary>
        /// Determines whether the rename command can execute based on the provided files.
        /// The command can execute if there are any dirty files and no invalid files.
        /// </summary>
        /// <param name="files">The files to rename, used to determine if the command can execute.</param>
        /// <returns>
        /// <see langword="true" /> if the rename command can execute; otherwise, <see langword="false" />.
        /// </returns>
        private static bool CanRenameFilesExecute(IEnumerable<FileNameEditorViewModel> files)
        {
            // A set of files can be renamed only if it contains at least one dirty valid name, no
            // dirty invalid name, and no two edited names that are the same.
            bool HasDirtyValidFiles() => files.Any(f => f.IsFileNameDirty && !f.IsFileNameInvalid);
            bool HasDirtyInvalidFiles() => files.Any(f => f.IsFileNameDirty && f.IsFileNameInvalid);
            // The comparison is ordinal and case-sensitive, so "A" and "a" count as different
            // names here.
            bool HasDuplicateFiles() => files.GroupBy(s => s.FileNameEdited).Any(g => g.Count() > 1);
            // A null sequence returns false before any of the local checks enumerate it.
            return files != null && HasDirtyValidFiles() && !HasDirtyInvalidFiles() && !HasDuplicateFiles();
        }

        /// <summary>
        /// Handles the rename files action by renaming each file based on the provided naming standard and user inputs.
        /// </summary>
        private void OnRenameFiles(IEnumerable<FileNameEditorViewModel> files)
        {
            // The check is repeated here because Execute can be invoked without going through
            // CanExecute.
            if (!CanRenameFilesExecute(files))
            {
                return;
            }

            var errors = new List<string>();

            foreach (var file in files)
            {
                // Unchanged and invalid names are left alone, and their RenameStatus stays as it
                // was.
                if (!file.IsFileNameDirty || file.IsFileNameInvalid)
                {
                    continue;
                }

                // A failure does not stop the loop. The remaining files are still attempted, and
                // failures are collected for a single message.
                if (!TryProcessSingleFileRename(file))
                {
                    if (!string.IsNullOrWhiteSpace(file.Error))
                    {
                        // A failed file whose Error is blank is left out of both the message and
                        // the count.
                        errors.Add($"{file.FileNameOriginal}: {file.Error}");
                    }
                }
            }

            if (errors.Count > 0)
            {
                ErrorMessage = $"Failed to rename {errors.Count} file(s):\n" + string.Join("\n", errors);
                // When any rename fails, RenameCompleted is not raised, so the dialog stays open
                // with the error showing.
                OnErrorOccurred(this, new ExpectedException(ErrorMessage));
                return;
            }

            ErrorMessage = string.Empty;
            RenameCompleted(this, EventArgs.Empty);
        }
        #endregion

        #region Private Methods

        private static bool TryProcessSingleFileRename(FileNameEditorViewModel file)
        {
            try
            {
                // The new name is passed on its own because cmd's ren accepts only a file name,
                // not a path, as its target.
                var sourceFilePath = Path.Combine(file.ParentDirectory, file.FileNameOriginal);
                RenameFileUsingCmd(sourceFilePath, file.FileNameEdited);
                file.RenameStatus = RenameStatus.Success;
                file.Error = null;
                return true;
            }
            catch (Exception ex)
            {
                file.RenameStatus = RenameStatus.Failed;
                file.Error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Moved to internal for unit tests.
        /// Represents a call to a standard process that should be mocked or abstracted for the unit tests.
        /// </summary>
        internal static void RenameFileUsingCmd(string sourceFilePath, string newName)
        {
            // The path and the new name reach cmd as environment variables that it expands itself.
            // They are never concatenated into the argument text.
            var arguments = "/C ren \"%RENAME_SOURCE_PATH%\" \"%RENAME_NEW_NAME%\"";
            using var cmdProcess = new Process();
            cmdProcess.StartInfo.FileName = "cmd.exe";
            cmdProcess.StartInfo.Arguments = arguments;
            cmdProcess.StartInfo.EnvironmentVariables["RENAME_SOURCE_PATH"] = sourceFilePath ?? string.Empty;
            cmdProcess.StartInfo.EnvironmentVariables["RENAME_NEW_NAME"] = newName ?? string.Empty;
            cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            cmdProcess.StartInfo.CreateNoWindow = true;
            cmdProcess.StartInfo.UseShellExecute = false;
            cmdProcess.StartInfo.RedirectStandardOutput = true;
            cmdProcess.StartInfo.RedirectStandardError = true;
            cmdProcess.Start();
            // The exit code is the only sign of success, and output is never read on the success
            // path.
            cmdProcess.WaitForExit();
            if (cmdProcess.ExitCode == 0)
            {
                return;
            }

            // Standard error is read only after the process has exited. If it is empty, the
            // message falls back to the exit code, for example "…exit code: 1".
            var stderr = cmdProcess.StandardError.ReadToEnd();
            throw new IOException(string.IsNullOrWhiteSpace(stderr)
                ? $"File rename operation failed with exit code: {cmdProcess.ExitCode}"
                : stderr);
        }

        /// <summary>
        /// Handles changes to individual editor state, aggregates validation across all files,
        /// and refreshes both the user-facing error message and rename command state.
        /// </summary>
        private void EditorValidationStateChanged(FileNameEditorViewModel editorViewModel)
        {
            UpdateErrorMessage();
            // The null check is needed because editors can raise this callback during
            // construction, before RenameFilesCommand is assigned.
            RenameFilesCommand?.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Callback for FileNameEditorViewModel and NameBlockEditorViewModels to send up errors encountered to pass along to the view.
        /// </summary>
        private void OnErrorOccurred(object target, Exception ex)
        {
            ViewModelException(this, new ViewModelExceptionEventArgs(target, ex));
        }

        /// <summary>
        /// Computes the aggregate validation error summary across all files, updates validity state, and sets a localized message.
        /// </summary>
        private void UpdateErrorMessage()
        {
            var invalidCount = FilesToRename.Count(s => s.IsFileNameInvalid);
            // The sum counts every member of each clashing group. For example, names {a, a, b, b,
            // b} give 5, not 2.
            var duplicateCount = FilesToRename
                .ToArray()
                .GroupBy(s => s.FileNameEdited)
                .Where(g => g.Count() > 1)
                .Sum(g => g.Count());

            // A duplicate name alone is enough to mark the set invalid, even when every individual
            // name is valid.
            HasInvalidFiles = invalidCount > 0 || duplicateCount > 0;

            if (HasInvalidFiles)
            {
                if (invalidCount > 0 && duplicateCount > 0)
                {
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture,
                        Resources.ErrorMessage_InvalidAndDuplicateFiles,
                        invalidCount,
                        duplicateCount);
                    return;
                }
                if (invalidCount > 0)
                {
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture,
                        Resources.ErrorMessage_InvalidFiles,
                        invalidCount);
                    return;
                }
                if (duplicateCount > 0)
                {
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture,
                        Resources.ErrorMessage_DuplicateFiles,
                        duplicateCount);
                    return;
                }
            }
            else
            {
                ErrorMessage = string.Empty;
            }
        }

        #endregion
    }
}
