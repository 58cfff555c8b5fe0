/*
 * Wraps the Microsoft.Win32 open and save dialogs and the Windows Forms folder browser behind
 * IFileDialogPresenters. Chosen strings become FilePath or FolderPath values, and null is returned
 * when the user does not confirm. Both open-dialog overloads and both folder-browser entry points
 * funnel into one shared method each. File dialogs then go through ShowFileDialogHelper, which
 * applies a selector only to a confirmed result. For a virtual location, the folder browser's
 * start path is first rewritten by a WorkspacePathToClsidConverter built from the injected logger.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Microsoft.Win32;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class FileDialogPresenters : IFileDialogPresenters
    {
        private readonly WorkspacePathToClsidConverter _workspacePathToClsidConverter;

        public FileDialogPresenters(ILogger logger)
        {
            Check.IsNotNull(logger, nameof(logger));
            // The logger is only handed to the converter; this class keeps no reference to it.
            _workspacePathToClsidConverter = new WorkspacePathToClsidConverter(logger);
        }

        public IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, FolderPath initialDirectory = null)
        {
            // Delegates with an empty caption, which passes the caption overload's null check.
            return ShowOpenFileDialog(multiselect, checkFileExists, filter, string.Empty, initialDirectory);
        }

        public IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, string caption, FolderPath initialDirectory = null)
        {
            Check.IsNotNull(multiselect, nameof(multiselect));
            Check.IsNotNull(checkFileExists, nameof(checkFileExists));
            Check.IsNotNull(filter, nameof(filter));
            Check.IsNotNull(caption, nameof(caption));

            var dlg = new OpenFileDialog
            {
                Multiselect = multiselect,
                CheckFileExists = checkFileExists,
                Filter = filter,
                Title = caption,
            };

            if (initialDirectory != null)
            {
                dlg.InitialDirectory = initialDirectory;
            }

            // Returns null on cancel, otherwise every selected name as a FilePath; with
            // multiselect off that is a single element.
            return ShowFileDialog(dlg);
        }

        public FilePath ShowSaveFileDialog(string defaultExtension, string fileFilter)
        {
            Check.IsNotNull(defaultExtension, nameof(defaultExtension));
            Check.IsNotNull(fileFilter, nameof(fileFilter));

            var dlg = new SaveFileDialog
            {
                DefaultExt = defaultExtension,
                Filter = fileFilter,
            };

            // Returns one FilePath built from FileName, or null on cancel.
            return ShowFileDialogSingleSelect(dlg);
        }

        public FolderPath ShowFolderBrowserDialog(string description, FolderPath selectedPath = null)
        {
            return ShowFolderBrowserDialogCommon(description, selectedPath, null);
        }

        public FolderPath ShowFolderBrowserDialogInVirtualLocation(string description, FolderPath selectedPath, FolderPath virtualLocation)
        {
            return ShowFolderBrowserDialogCommon(description, selectedPath, virtualLocation);
        }

        private FolderPath ShowFolderBrowserDialogCommon(string description, FolderPath selectedPath, FolderPath virtualLocation)
        {
            Check.IsNotNull(description, nameof(description));

            var dlg = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = description,
            };

            if (selectedPath != null)
            {
                // With a virtual location, the workspace path is converted through the converter
                // before the dialog sees it; without one it is used as is.
                dlg.SelectedPath = virtualLocation != null
                    ? _workspacePathToClsidConverter.ConvertWorkspacePathToUseClsid(selectedPath, virtualLocation)
                    : selectedPath;
            }

            // Any result other than OK, including Cancel, yields null.
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }

            var dlgSelectedPath = dlg.SelectedPath;

            return dlgSelectedPath == null
                ? null
                : dlgSelectedPath.ToFolderPath();
        }

        private static FilePath ShowFileDialogSingleSelect(FileDialog dlg)
        {
            return ShowFileDialogHelper(dlg, c => c.FileName.ToFilePath());
        }

        private static IEnumerable<FilePath> ShowFileDialog(FileDialog dlg)
        {
            return ShowFileDialogHelper(dlg, c => c.FileNames.ToFilePaths());
        }

        private static T ShowFileDialogHelper<T>(FileDialog dlg, System.Func<FileDialog, T> resultFunc) where T : class
        {
            // ShowDialog returns bool?; null or false counts as not confirmed and yields null,
            // which the class constraint on T allows.
            return !dlg.ShowDialog().GetValueOrDefault() ? null : resultFunc(dlg);
        }
    }
}
