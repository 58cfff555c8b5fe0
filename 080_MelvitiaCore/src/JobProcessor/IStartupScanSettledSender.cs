/*
 * Sending side that signals that the startup scan has settled.
 */
namespace Melvitia.Core.JobProcessor
{
	internal interface IStartupScanSettledSender
	{
		void NotifyStartupScanSettled();
	}
}
