using Newtonsoft.Json;

namespace SyncEngine.Model.Store
{
    /// <summary>
    /// A record to store all remote state of the server.
    /// </summary>
    public class RemoteState
    {
        /// <summary>
        /// Both values are stored as given, with no check. Either one may be null.
        /// </summary>
        public RemoteState(string commit, string syncToken)
        {
            Commit = commit;
            SyncToken = syncToken;
        }

        /// <summary>
        /// The hash of the remote commit
        /// </summary>
        public string Commit { get; }
        /// <summary>
        /// The current remote sync token. Used to request all delta changes from this point in time.
        /// </summary>
        public string SyncToken { get; }
    }
}
