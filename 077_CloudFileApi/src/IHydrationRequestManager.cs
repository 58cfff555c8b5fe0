/*
 * Tracks hydration requests identified by CF_CALLBACK_INFO: starting one returns a bool with
 * read-only request info; requests are completed with an NTStatus or cancelled, and shutdown is
 * asynchronous.
 */
using System.Threading.Tasks;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;

namespace CloudFileApi
{
	internal interface IHydrationRequestManager
	{
		Task ShutdownAsync();
		void CompleteRequest(CF_CALLBACK_INFO request, NTStatus completionStatus);
		void CancelRequest(CF_CALLBACK_INFO request);
		(bool, IReadOnlyRequestInfo) StartRequest(CF_CALLBACK_INFO request);
	}
}
