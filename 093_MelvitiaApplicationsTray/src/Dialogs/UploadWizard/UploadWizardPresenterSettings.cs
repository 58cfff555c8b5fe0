/*
 * Reports whether the second upload wizard version is enabled, reading the feature flag once
 * during construction.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface IUploadWizardPresenterSettings
    {
        bool UseUploadWizardVersion2 { get; }
    }

    sealed class UploadWizardPresenterSettings : IUploadWizardPresenterSettings
    {
        public UploadWizardPresenterSettings(IFeatureFlags featureFlags)
        {
            if (featureFlags == null)
            {
                throw new ArgumentNullException(nameof(featureFlags));
            }

            // The flag is read once here, so later changes to the feature flags do not reach this
            // instance.
            UseUploadWizardVersion2 = featureFlags.UploadWizardVersion2;
        }

        public bool UseUploadWizardVersion2 { get; }
    }
}
