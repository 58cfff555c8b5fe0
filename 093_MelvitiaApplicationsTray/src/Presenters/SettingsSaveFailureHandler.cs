using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Wires <see cref="ISettingsSaver.SaveSettingsFailure"/> to a presenter so the
    /// UI reaction lives in the Presenters layer rather than the Utilities layer.
    /// </summary>
    internal sealed class SettingsSaveFailureHandler
    {
        private readonly ISettingsSaveFailurePresenter _settingsSaveFailurePresenter;

        /// <summary>
        /// The subscription is never removed, so the saver keeps this handler alive.
        /// </summary>
        public SettingsSaveFailureHandler(
            ISettingsSaver settingsSaver,
            ISettingsSaveFailurePresenter settingsSaveFailurePresenter)
        {
            _settingsSaveFailurePresenter = settingsSaveFailurePresenter;
            settingsSaver.SaveSettingsFailure += OnSaveSettingsFailure;
        }

        private void OnSaveSettingsFailure()
        {
            _settingsSaveFailurePresenter.ShowSettingsSaveFailedDialog();
        }
    }
}
