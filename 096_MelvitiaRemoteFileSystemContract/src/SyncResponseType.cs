/*
 * Closed set of sync response kinds, shaped as nested sealed subclasses of an abstract base so
 * callers can branch on the runtime type. Empty and Adhoc carry no data. Incremental carries a
 * sync token. Full carries a token plus the reason a full sync happened.
 */
namespace Melvitia.RemoteFileSystem.Contracts
{
    public abstract class SyncResponseType
    {
        public sealed class Empty : SyncResponseType;

        public sealed class Adhoc : SyncResponseType;

        public sealed class Incremental : SyncResponseType
        {
            public Incremental(string syncToken)
            {
                SyncToken = syncToken;
            }

            public string SyncToken { get; }
        }

        public sealed class Full : SyncResponseType
        {
            public Full(string syncToken, Reason reason)
            {
                SyncToken = syncToken;
                SyncReason = reason;
            }

            public string SyncToken { get; }
            public Reason SyncReason { get; }

            /// <summary>
            /// ChangedRemotely shares ResetSync's numeric value, so the two compare equal and
            /// cannot be told apart once stored.
            /// </summary>
            public enum Reason
            {
                IsInitial,
                IsResubscribe,
                IsOverwrite,
                FirstSync,
                ResetSync,
                // The server could not continue from the sync token (a reset or overwrite): sent as ChangedRemotely, read as ResetSync.
                ChangedRemotely = ResetSync
            }
        }
    }
}
