/*
 * Exposes the show-home-screen-on-job-failure preference as a checkable menu toggle gated by a
 * feature flag. The checked state lives in the settings object. With the flag off, the entry is
 * hidden, execution changes nothing and construction forces the stored setting to false.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Represents a command to toggle the users preference to show the home screen on job failure.
    /// </summary>
    sealed class ShowHomeScreenOnJobFailureCommand : RenderedCommand
    {
        private readonly IShowHomeScreenOnJobFailureSettings _showHomeScreenOnJobFailureSettings;
        private readonly IFeatureFlags _featureFlags;

        public ShowHomeScreenOnJobFailureCommand(
            IShowHomeScreenOnJobFailureSettings showHomeScreenOnJobFailureSettings,
            IFeatureFlags featureFlags)
            : base(
                CommandId.ShowHomeScreenOnJobFailure,
                Properties.Resources.ShowHomeScreenOnJobFailureCommandTitle)
        {
            Autodesk.Extensions.Check.IsNotNull(showHomeScreenOnJobFailureSettings, nameof(showHomeScreenOnJobFailureSettings));
            Autodesk.Extensions.Check.IsNotNull(featureFlags, nameof(featureFlags));

            _showHomeScreenOnJobFailureSettings = showHomeScreenOnJobFailureSettings;
            _featureFlags = featureFlags;

            // Writes false into the settings at construction when the flag is off, so a previously
            // stored true is cleared, not merely hidden.
            if (!featureFlags.ShowHomeScreenOnJobFailure)
            {
                ShowHomeScreenOnJobFailure = false;
            }
        }

        public override bool IsCheckable
        {
            get
            {
                return true;
            }
        }

        public override bool GetChecked()
        {
            return this.ShowHomeScreenOnJobFailure;
        }

        public override bool IsVisible()
        {
            return this._featureFlags.ShowHomeScreenOnJobFailure;
        }

        /// <summary>
        /// Stays true even with the flag off, in which case Execute does nothing.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Toggles only when the flag is on, turning a stored true into false and a stored
            // false into true.
            if (this._featureFlags.ShowHomeScreenOnJobFailure)
            {
                this.ShowHomeScreenOnJobFailure = !this.ShowHomeScreenOnJobFailure;
            }
        }

        /// <summary>
        /// Passes straight through to the settings object, so each read reflects its current value.
        /// </summary>
        private bool ShowHomeScreenOnJobFailure
        {
            get
            {
                return this._showHomeScreenOnJobFailureSettings.Enabled;
            }
            set
            {
                this._showHomeScreenOnJobFailureSettings.Enabled = value;
            }
        }
    }
}
