/*
 * Exposes the event signalled when the startup scan settles.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
	internal interface IStartupScanSettledEvents
	{
		event EventHandler StartupScanSettled;
	}
}
