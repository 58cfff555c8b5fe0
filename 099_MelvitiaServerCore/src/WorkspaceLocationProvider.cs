/*
 * Supplies the workspace path. A non-empty WorkspaceDirectory configuration setting wins;
 * otherwise the user's CurrentWorkspace setting is used.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;

namespace Melvitia.Server.Core
{
	public sealed class WorkspaceLocationProvider : IWorkspaceLocationProvider
	{

		private readonly IReadOnlyUserSettings _userSettings;

		#region Constructor

		public WorkspaceLocationProvider(IReadOnlyUserSettings userSettings)
		{
			Check.IsNotNull(userSettings, "userSettings");

			_userSettings = userSettings;
		}

		#endregion

		/// <inheritdoc/>
		public string WorkspacePath
		{
			get
			{
				// Read on every access, so a change to either source shows up immediately.
				return string.IsNullOrEmpty(Melvitia.Server.Core.Utils.ConfigurationSettings.WorkspaceDirectory) ? _userSettings.CurrentWorkspace : Melvitia.Server.Core.Utils.ConfigurationSettings.WorkspaceDirectory;
			}
		}
	}
}
