using Autodesk.Extensions;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    ///  The Alternate Data Stream Tests Workflow Settings.
    /// </summary>
    public class AlternateDataStreamTestWorkflowSettings : IAlternateDataStreamTestWorkflowSettings
    {
        private readonly IReadOnlyUserSettings _userSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlternateDataStreamTestWorkflowSettings"/> class.
        /// </summary>
        /// <param name="userSettings">The user settings.</param>
        public AlternateDataStreamTestWorkflowSettings(IReadOnlyUserSettings userSettings)
        {
            Check.IsNotNull(userSettings, nameof(userSettings));

            // The workspace is read fresh on each access and is not cached.
            _userSettings = userSettings;
        }
        /// <summary>
        /// Gets the Workspace location.
        /// </summary>
        public string WorkspaceLocation => _userSettings.CurrentWorkspace;
    }
}
