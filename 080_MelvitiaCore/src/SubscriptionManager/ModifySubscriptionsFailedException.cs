/*
 * Exception type for an attempt to change subscriptions that was refused for a known reason,
 * exposed as FailureReason so callers can branch on the cause instead of parsing the message. It
 * derives from ExpectedException. The constructors differ only in message source: a per-reason
 * default, a caller message, or a caller message with an inner exception.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using Melvitia.Common.Utilities.Exceptions;
    using Melvitia.RemoteFileSystem.Contracts;

    /// <summary>
    /// An exception carrying a expected reason a user cannot modify subscriptions.
    /// </summary>
    public sealed class ModifySubscriptionsFailedException : ExpectedException
    {
        public enum Reason
        {
            /// <summary>
            /// Has no dedicated message; it falls through to the generic default text.
            /// </summary>
            Unknown,
            SubscribeOrUnsubscribeInProgress,
            ProjectSubscriptionLimitExceeded,
            OfflineMode,
            BlockingActivityInProgress,
            MigrationInProgress
        }

        public ModifySubscriptionsFailedException(Reason reason)
            : base(GetDefaultMessage(reason))
        {
            this.FailureReason = reason;
        }

        /// <summary>
        /// A supplied message replaces the per-reason default entirely; FailureReason is still
        /// recorded.
        /// </summary>
        public ModifySubscriptionsFailedException(Reason reason, string message)
            : base(message)
        {
            this.FailureReason = reason;
        }

        public ModifySubscriptionsFailedException(Reason reason, string message, Exception innerException)
            : base(message, innerException)
        {
            this.FailureReason = reason;
        }

        public Reason FailureReason { get; }

        private static string GetDefaultMessage(Reason reason)
        {
            switch (reason)
            {
                case Reason.SubscribeOrUnsubscribeInProgress:
                    return "Cannot modify subscriptions while a subscribe or unsubscribe operation is in progress.";
                case Reason.ProjectSubscriptionLimitExceeded:
                    return "Project subscription limit exceeded.";
                case Reason.OfflineMode:
                    return "Cannot modify subscriptions while in offline mode.";
                case Reason.BlockingActivityInProgress:
                    return "Cannot modify subscriptions since a blocking activity is currently in progress.";
                case Reason.MigrationInProgress:
                    return "Cannot modify subscriptions while a migration is in progress.";
                // Reached for Unknown and for any value outside the declared members, such as a
                // cast integer.
                default:
                    return "Failed to modify subscriptions.";
            }
        }
    }
}
