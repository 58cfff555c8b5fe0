using Melvitia.Applications.Tray.Utilities;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Server.Core.Utils;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Linq;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Answers the yes/no checks that drive the sign-in workflow, based on login, connectivity and
    /// subscription state.
    /// </summary>
    internal sealed class SignInWorkflowQuestions : ISignInWorkflowQuestions
    {
        private readonly IReadOnlySubscriptionManager _subscriptionManager;
        private readonly IAuthenticator _authenticator;
        private readonly ISignInWorkflowSettings _settings;
        private readonly IMelvitiaServicesBridge _melvitiaServicesBridge;
        private readonly IConnectivityReporter _connectivityReporter;

        public SignInWorkflowQuestions(
            IReadOnlySubscriptionManager subscriptionManager,
            IAuthenticator authenticator,
            ISignInWorkflowSettings settings,
            IMelvitiaServicesBridge melvitiaServicesBridge,
            IConnectivityReporter connectivityReporter)
        {
            _subscriptionManager = subscriptionManager ?? throw new ArgumentNullException(nameof(subscriptionManager));
            _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _melvitiaServicesBridge = melvitiaServicesBridge ?? throw new ArgumentNullException(nameof(melvitiaServicesBridge));
            _connectivityReporter = connectivityReporter ?? throw new ArgumentNullException(nameof(connectivityReporter));
        }

        public bool ShouldExecuteWorkflow()
        {
            // gating is not required when running via tray
            return _authenticator.IsAuthenticated();
        }

        public bool ShouldShowProjectSelection()
        {
            // When signed out or offline the dialog never shows, because the subscription data
            // can't be acted on.
            if (!_authenticator.IsAuthenticated() || !_connectivityReporter.IsOnline())
            {
                return false;
            }

            var allSubscriptions = _subscriptionManager.GetAll();

            // If there are more than the limit of projects user is already
            // allowed to manage, then always show the dialog
            var subscribedSubscriptions = allSubscriptions.Subscribed();
            // The over-limit check runs before the automation check, so the dialog still shows
            // during automated runs when the limit is exceeded.
            if (subscribedSubscriptions.Count() > _subscriptionManager.ProjectSubscriptionLimit)
            {
                return true;
            }

            // Otherwise bail out early if we are in headless mode, allowing it to be updated here so there
            // to be only one behavior location for headless mode.
            if (_settings.IsRunningAutomations)
            {
                return false;
            }

            // Pending subscribe attempts count too, so a user who already chose projects isn't
            // asked again while those attempts finish.
            var subscribedOrPendingSubscriptions = allSubscriptions.SubscribedOrAttemptedSubscribe();
            // If any subscriptions exist, don't show it again, we don't want to become too disruptive
            if (subscribedOrPendingSubscriptions.Any())
            {
                return false;
            }

            // If there are legacy subscriptions a new subscription needs to be added from it
            if (_melvitiaServicesBridge.GetLegacyDataSourceInstances().Any())
            {
                return false;
            }

            return true;
        }

        public bool HasLoggedInUserChanged()
        {
            if (!_authenticator.IsAuthenticated())
            {
                return false;
            }

            string currentUser = _authenticator.UserId;
            string lastOpenedUser = _settings.LastKnownUserId;

            // A missing last user means a first sign-in, which counts as no change.
            if (string.IsNullOrEmpty(lastOpenedUser))
            {
                return false;
            }

            return !string.Equals(currentUser, lastOpenedUser, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
