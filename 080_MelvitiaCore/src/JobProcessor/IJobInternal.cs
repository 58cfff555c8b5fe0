/*
 * Internal job view that adds a nullable archived date and time.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
	internal interface IJobInternal : IJob
	{
		DateTime? ArchivedDateTime { get; }
	}
}
