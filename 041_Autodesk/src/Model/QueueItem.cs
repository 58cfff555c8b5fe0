/*
 * Queue entry and an ID-only companion, carrying a document ID, attempt counters, request
 * parameters and inherited progress.
 */
using Autodesk.Model.Results;

namespace Autodesk.Model
{
	public class QueueItemID
	{
		public string DocumentID = "";
	}

	public class QueueItem : ProgressResult
	{
        public string DocumentID = "";
        public int MaximumAttempts = 5;
        public string RequestParameters = "";
        public int Attempt = 1;
    }
}
