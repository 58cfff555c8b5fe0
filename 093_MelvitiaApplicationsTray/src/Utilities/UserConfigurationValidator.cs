using System;
using System.Configuration;
using System.IO;
using Melvitia.Applications.Tray.Presenters;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// A user configuration that can't be read stops the start unless the user chooses to reset it:
    /// the unreadable file is then deleted and the settings start from their defaults.
    /// </summary>
    internal sealed class UserConfigurationValidator : IUserConfigurationValidator
    {
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IUserConfigReadFailurePresenter _userConfigReadFailurePresenter;

        public UserConfigurationValidator(IApplicationConfiguration applicationConfiguration, IUserConfigReadFailurePresenter userConfigReadFailurePresenter)
        {
            _applicationConfiguration = applicationConfiguration ?? throw new ArgumentNullException(nameof(applicationConfiguration));
            _userConfigReadFailurePresenter = userConfigReadFailurePresenter ?? throw new ArgumentNullException(nameof(userConfigReadFailurePresenter));
        }

        public bool Validate()
        {
            Exception? error = _applicationConfiguration.CheckForConfigurationError();
            if (error == null)
            {
                return true;
            }

            if (!_userConfigReadFailurePresenter.PromptToDeleteOrStopLoading())
            {
                return false;
            }

            string? configFilePath = (error as ConfigurationErrorsException)?.Filename
                ?? (error.InnerException as ConfigurationErrorsException)?.Filename;
            try
            {
                if (configFilePath != null)
                {
                    File.Delete(configFilePath);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _userConfigReadFailurePresenter.ShowDeleteFailedShuttingDown(configFilePath!);
                return false;
            }

            return true;
        }
    }
}
