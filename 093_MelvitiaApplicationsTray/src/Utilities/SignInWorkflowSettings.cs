/*
 * Gathers sign-in settings from user settings, the command line and validated feature flags.
 * LastKnownUserId and IsRunningAutomations read through to their sources on every access.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class SignInWorkflowSettings : ISignInWorkflowSettings
    {
        private readonly IUserSettings _userSettings;
        private readonly ICommandLineParser _commandLineParser;

        public SignInWorkflowSettings(
            IUserSettings userSettings,
            ICommandLineParser commandLineParser,
            IValidatedFeatureFlags validatedFeatureFlags)
        {
            Check.IsNotNull(userSettings, nameof(userSettings));
            Check.IsNotNull(commandLineParser, nameof(commandLineParser));
            Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));

            _userSettings = userSettings;
            _commandLineParser = commandLineParser;
            // Copied once, at construction, so later changes in the validated flags are not
            // reflected here.
            EnableProjectSelectionWithSearch = validatedFeatureFlags.EnableProjectSelectionWithSearch;
        }

        public string? LastKnownUserId
        {
            get => _userSettings.LastKnownUserId;
            set => _userSettings.LastKnownUserId = value;
        }

        public bool IsRunningAutomations => _commandLineParser.IsRunningAutomations;

        public bool EnableProjectSelectionWithSearch { get; }
    }
}
