/*
 * Turns reset progress into console output: a start line per step, an indented list of removed
 * items or a no-items note followed by Success, and red failure lines. Each step is mapped to text
 * by a switch over ResetStep returning localized resources, where null means print nothing.
 * GetResetExceptionMessage maps known exception types to user-facing text and returns null for
 * others, so the caller can fall back to the exception's own message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Extensions;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Interfaces;
using ResetDesktopConnector.Properties;

namespace ResetDesktopConnector.Reset
{
	internal class ResetMessaging : IResetMessaging
	{
		/// <summary>
		/// Five-space indent put before every detail, success and failure line, and before each
		/// listed path inside exception messages.
		/// </summary>
		internal const string _offset = @"     ";
		private readonly IConsole _console;

		public ResetMessaging(IConsole console)
		{
			Check.IsNotNull(console, nameof(console));
			_console = console;
		}

		public void ResetStepStarted(ResetStep currentStep)
		{
			var message = GetResetStepStartedMessage(currentStep);

			if (message != null)
			{
				// The leading newline leaves a blank line between steps.
				WriteLine($"\n{message}");
			}
		}

		private static string GetResetStepStartedMessage(ResetStep currentStep)
		{
			switch (currentStep)
			{
				case ResetStep.ShutdownDC:
					return Resources.DCShutdownStarted;
				case ResetStep.DatabasePreflight:
					return Resources.DatabasePreflightStarted;
				case ResetStep.DatabasePreflightUndo:
					return Resources.DatabasePreflightUndoStarted;
				case ResetStep.Database:
					return Resources.DatabaseStarted;
				case ResetStep.ShellExtensions:
					return Resources.ShellExtensionsStarted;
				case ResetStep.SyncRoots:
					return Resources.SyncRootsStarted;
				case ResetStep.Workspace:
					return Resources.WorkspaceStarted;
				case ResetStep.RestartExplorer:
					return Resources.RestartExplorerStarted;
				case ResetStep.Config:
					return Resources.ConfigurationStarted;
				case ResetStep.SubscriptionListReconnect:
					return Resources.SubscriptionListReconnectStarted;
				default:
					return null;
			}
		}

		public void ResetStepCompleted(IEnumerable<string> removedItems, ResetStep currentStep)
		{
			// removedItems is enumerated twice, here and in ItemsRemoved, so a lazy sequence runs
			// its projection again.
			bool itemsFound = removedItems.Any();

			if (!itemsFound)
			{
				NoItemsFound(currentStep);
			}
			else
			{
				var removedMessage = GetRemovedMessage(currentStep);

				// Steps without a removed-item prefix, such as SubscriptionListReconnect, list
				// nothing even when items exist, yet still print Success.
				if (removedMessage != null)
				{
					ItemsRemoved(removedItems, removedMessage);
				}
			}

			WriteLine($"{_offset}{Resources.Success}");
		}

		public void ResetStepFailed(string message, ResetStep currentStep)
		{
			_console.WriteLineInColor($"{_offset}{message}", ConsoleColor.Red);
		}

		private void ItemsRemoved(IEnumerable<string> removedItems, string removedAtMessage)
		{
			foreach (var removedItem in removedItems)
			{
				WriteLine($"{_offset}{removedAtMessage}" + $"{removedItem}");
			}
		}

		private static string GetRemovedMessage(ResetStep currentStep)
		{
			switch (currentStep)
			{
				case ResetStep.DatabasePreflight:
					return Resources.DatabaseFolderRenamed;
				case ResetStep.DatabasePreflightUndo:
					return Resources.DatabaseFolderRenamed;
				case ResetStep.ShellExtensions:
					return Resources.ShellExtensionRemovedAt;
				case ResetStep.SyncRoots:
					return Resources.SyncRootRemovedAt;
				case ResetStep.Workspace:
					return Resources.WorkspaceRemoved;
				case ResetStep.Database:
					return Resources.DataBaseRemoved;
				case ResetStep.Config:
					return Resources.ConfigurationSettingsRemoved;
				default:
					return null;
			}
		}

		private void NoItemsFound(ResetStep currentStep)
		{
			var message = GetNoItemsRemovedMessage(currentStep);

			if (message != null)
			{
				WriteLine($"{_offset}{message}");
			}
		}

		/// <summary>
		/// Only these four steps have a no-items note; any other step prints only Success when
		/// nothing was removed.
		/// </summary>
		private static string GetNoItemsRemovedMessage(ResetStep currentStep)
		{
			switch (currentStep)
			{
				case ResetStep.Database:
					return Resources.NoDataBaseFound;
				case ResetStep.ShellExtensions:
					return Resources.NoShellExtensionsFound;
				case ResetStep.SyncRoots:
					return Resources.NoSyncRootsFound;
				case ResetStep.Config:
					return Resources.NoConfigurationFound;
				default:
					return null;
			}
		}

		public string GetResetExceptionMessage(Exception ex)
		{
			switch (ex)
			{
				case UnableToRemoveFilesException removeFilesException:
					return GetUnableToRemoveFilesMessage(removeFilesException);
				case UnableToStageReconnectException _:
					return Resources.SubscriptionListReconnectFailed;
				case UnableToRenameFoldersException renameException:
					return GetUnableToRenameFoldersMessage(renameException);
				case ProductRunningException _:
					return Resources.DesktopConnectorRunning;
				// Access, security and I/O failures all share one generic registry error text,
				// whatever step raised them.
				case UnauthorizedAccessException _:
				case System.Security.SecurityException _:
				case System.IO.IOException _:
					return Resources.RegistryError_Generic;
				// null tells the caller to use the exception's own Message instead.
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds a heading followed by one indented line per file; every line, the last included,
		/// ends with a newline.
		/// </summary>
		private static string GetUnableToRemoveFilesMessage(UnableToRemoveFilesException ex)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(Resources.FileRemovalFailed);
			foreach (var fileNotRemoved in ex.FilesNotRemoved)
			{
				sb.AppendLine(_offset + fileNotRemoved);
			}
			return sb.ToString();
		}

		private static string GetUnableToRenameFoldersMessage(UnableToRenameFoldersException ex)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(Resources.FolderRenameFailed);

			foreach (var folder in ex.FoldersNotRenamed)
			{
				sb.AppendLine(_offset + folder);
			}

			// AreWorkspaceFolders selects which guidance text follows the folder list.
			var guidance = ex.AreWorkspaceFolders
				? Resources.WorkspaceFolderRenameFailedGuidance
				: Resources.FolderRenameFailedGuidance;

			sb.AppendLine(_offset + guidance);

			return sb.ToString();
		}

		private void WriteLine(string message)
		{
			_console.WriteLine(message);
		}
	}
}
