/*
 * Gates job processing on login state: the filter lets every job through while the authenticator
 * reports an authenticated session, and lets none through otherwise. Each login status change from
 * the authenticator is raised again as ProcessRulesChanged, so the controller can ask for a fresh
 * filter. Dispose detaches that handler.
 */
using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class AuthenticatorJobProcessorControllerParticipant : IJobProcessorControllerParticipant
    {
        public event EventHandler ProcessRulesChanged;

        public AuthenticatorJobProcessorControllerParticipant(IAuthenticator authenticator)
        {
            Check.IsNotNull(authenticator, nameof(authenticator));

            _authenticator = authenticator;
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            _authenticator.LoginStatusChanged += FireProcessRulesChanged;
        }

        private void UnsubscribeToEvents()
        {
            _authenticator.LoginStatusChanged -= FireProcessRulesChanged;
        }

        private void FireProcessRulesChanged(object sender, EventArgs e)
        {
            ProcessRulesChanged?.Invoke(this, new EventArgs());
        }

        public IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs)
        {
            // The jobs argument is ignored; the result depends only on the authenticator's state
            // at the moment of the call.
            return _authenticator.IsAuthenticated() ? JobFilter.AllowAll : JobFilter.AllowNone;
        }

        public void Dispose()
        {
            // Repeated Dispose calls return here, so the handler is removed only once.
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            UnsubscribeToEvents();
        }

        private bool _isDisposed;
        private readonly IAuthenticator _authenticator;
    }
}
