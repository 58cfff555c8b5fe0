/*
 * A job refresher that also raises an event with a string when permission changes are detected.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
	internal interface IPermissionsJobRefresher : IJobRefresher
	{
		event Action<string> PermissionsChangeDetected;
	}
}
