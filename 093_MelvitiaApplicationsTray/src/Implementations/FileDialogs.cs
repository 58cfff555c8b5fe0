using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using System.Collections.Generic;
using Autodesk.Extensions;
using Microsoft.Win32;
using System;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Implementations
{
	/// <summary>
	/// Provides basic file dialog creation and display functionality.
	/// </summary>
	/// <remarks><para>On display, each method invokes the dialog's ShowDialog method, so the dialog is always displayed as a modal dialog.</para></remarks>
	internal sealed class FileDialogs : Common.Contracts.Interfaces.IFileDialogs
	{
		/// <summary>
		/// Built once per instance so every folder dialog shares the converter created with the
		/// constructor's logger.
		/// </summary>
		readonly WorkspacePathToClsidConverter _workspacePathToClsidConverter;

		/// <summary>
		/// Initializes a new <see cref="FileDialogs" /> instance.
		/// </summary>
		/// <param name="logger">The logger to use when logging users interactions with file dialogs.</param>
		public FileDialogs(ILogger logger)
		{
			// The logger is only handed to the converter, so a null one is rejected here rather
			// than surfacing later inside the conversion.
			Check.IsNotNull(logger, nameof(logger));

			_workspacePathToClsidConverter = new WorkspacePathToClsidConverter(logger);
		}

		/// <summary>
		/// Shows a file selection dialog box
		/// </summary>
		/// <param name="multiselect">Allow multiple selection if true, allow single selection otherwise.</param>
		/// <param name="checkFileExists">Check to ensure the file exists if true,
		/// don't make any attempt to test for existence otherwise.</param>
		/// <param name="filter">The filter used to let the user select the desired file.</param>
		/// <param name="initialDirectory">The initial Directory to show</param>
		/// <returns>The selected file paths represented by a enumerable collection of
		/// Autodesk.Common.IO.FilePath. Null if user cancelled.</returns>
		public IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, FolderPath initialDirectory = null)
		{
			return ShowOpenFileDialog(multiselect, checkFileExists, filter, string.Empty, initialDirectory);
		}

		/// <summary>
		/// Shows a file selection dialog box
		/// </summary>
		/// <param name="multiselect">Allow multiple selection if true, allow single selection otherwise.</param>
		/// <param name="checkFileExists">Check to ensure the file exists if true,
		/// don't make any attempt to test for existence otherwise.</param>
		/// <param name="filter">The filter used to let the user select the desired file.</param>
		/// <param name="caption">The title of the dialog box</param>
		/// <param name="initialDirectory">The initial directory to show</param>
		/// <returns>The selected file paths represented by a enumerable collection of
		/// Autodesk.Common.IO.FilePath. Null if user cancelled.</returns>
		public IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, string caption, FolderPath initialDirectory = null)
		{
			// The two bool checks can never fail because a bool is boxed to a non-null object;
			// only filter and caption are really checked.
			Check.IsNotNull(multiselect, nameof(multiselect));
			Check.IsNotNull(checkFileExists, nameof(checkFileExists));
			Check.IsNotNull(filter, nameof(filter));
			Check.IsNotNull(caption, nameof(caption));

			var openFileDialog = new OpenFileDialog
			{
				Multiselect = multiselect,
				CheckFileExists = checkFileExists,
				Filter = filter,
				Title = caption
			};

			// When no folder is given, InitialDirectory keeps its default and the dialog picks its
			// own starting folder.
			if (initialDirectory != null)
			{
				openFileDialog.InitialDirectory = initialDirectory;
			}

			// Multi-select and single-select both go through the FileNames path, so callers always
			// get a collection, with one entry when multiselect is false.
			return ShowFileDialog(openFileDialog);
		}

		/// <summary>
		/// Displays a dialog allowing the user to select the path of the file to be saved.
		/// </summary>
		/// <param name="defaultExtension">The default file extension.</param>
		/// <param name="fileFilter">The file filter.</param>
		/// <returns>When the dialog's result is DialogResult.OK, a Autodesk.Common.IO.FilePath
		/// instance is returned.  Otherwise, null is returned.</returns>
		public FilePath ShowSaveFileDialog(string defaultExtension, string fileFilter)
		{
			Check.IsNotNull(defaultExtension, nameof(defaultExtension));
			Check.IsNotNull(fileFilter, nameof(fileFilter));

			var saveFileDialog = new SaveFileDialog
			{
				DefaultExt = defaultExtension,
				Filter = fileFilter,
			};

			// A save dialog returns a single path taken from FileName, never a collection.
			return ShowFileDialogSingleSelect(saveFileDialog);
		}

		/// <summary>
		/// Displays a dialog allowing the user to select a folder.
		/// </summary>
		/// <param name="description">A description of the dialog to show the user.</param>
		/// <param name="selectedPath">An optional path to be selected by the dialog for the user.</param>
		/// <returns>The path selected by the user, or null if the dialog wasn't accepted.</returns>
		public FolderPath ShowFolderBrowserDialog(string description, FolderPath selectedPath = null)
		{
			return ShowFolderBrowserDialogCommon(description, selectedPath);
		}

		/// <summary>
		/// Displays a dialog allowing the user to select a folder and rewrite path from virtual location to clsid.
		/// </summary>
		/// <param name="description">A description of the dialog to show the user.</param>
		/// <param name="selectedPath">An optional path to be selected by the dialog for the user.</param>
		/// <param name="virtualLocation">Sets virtual location, if the dialog is opened in a virtual drive location, else it will be the final Autodesk.Common.IO.FolderPath</param>
		/// <returns>The path selected by the user, or null if the dialog wasn't accepted.</returns>
		public FolderPath ShowFolderBrowserDialogInVirtualLocation(string description, FolderPath selectedPath, FolderPath virtualLocation)
		{
			return ShowFolderBrowserDialogCommon(description, selectedPath, virtualLocation);
		}

		private FolderPath ShowFolderBrowserDialogCommon(string description, FolderPath selectedPath, FolderPath virtualLocation = null)
		{
			Check.IsNotNull(description, nameof(description));

			var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
			{
				Description = description
			};
			// A null selectedPath leaves the dialog at its default root, and virtualLocation is
			// then ignored.
			if (selectedPath != null)
			{
				// If this is the initial location of your virtual drive on expand the dialog and convert path
				folderBrowserDialog.SelectedPath = virtualLocation != null
						? _workspacePathToClsidConverter.ConvertWorkspacePathToUseClsid(selectedPath, virtualLocation)
						: selectedPath;
			}

			// Cancel, Abort and every other result except OK are treated as no selection.
			if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}

			string selectedFolderPath = folderBrowserDialog.SelectedPath;
			// An empty SelectedPath after OK is passed on to ToFolderPath unchanged; only null is
			// short-circuited.
			return selectedFolderPath?.ToFolderPath();
		}

		private static FilePath ShowFileDialogSingleSelect(FileDialog dlg)
		{
			FilePath GetDialogResult(FileDialog c) => c.FileName.ToFilePath();
			return ShowFileDialogHelper(dlg, GetDialogResult);
		}

		private static IEnumerable<FilePath> ShowFileDialog(FileDialog dlg)
		{
			IEnumerable<FilePath> GetDialogResult(FileDialog c) => c.FileNames.ToFilePaths();
			return ShowFileDialogHelper(dlg, GetDialogResult);
		}

		/// <summary>
		/// WPF ShowDialog returns a nullable bool, so both null and false mean the user did not
		/// accept.
		/// </summary>
		private static T ShowFileDialogHelper<T>(FileDialog dlg, Func<FileDialog, T> resultFunc) where T : class
		{
			bool? showDialogResult = dlg.ShowDialog();
			// The result function runs only after acceptance, so FileName or FileNames are never
			// read on cancel.
			return showDialogResult != true ? null : resultFunc(dlg);
		}
	}
}
