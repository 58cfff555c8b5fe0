/*
 * Describes a finished job as kept in history: identifiers, family, type, title, description,
 * path, completion time and drive type.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobHistorian
{
	public interface IHistoricalJob
	{
		Guid UniqueId { get; }
		JobValueId ValueId { get; }
		JobFamily Family { get; }
		JobType Type { get; }
		string Title { get; }
		string Description { get; }
		FileSystemPath Path { get; }
		DateTime CompletedDateTime { get; }
		string DriveType { get; }
	}
}
