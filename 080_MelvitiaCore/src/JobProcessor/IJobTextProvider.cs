/*
 * Produces text for an internal job type; contravariant in that type.
 */
namespace Melvitia.Core.JobProcessor
{
	internal interface IJobTextProvider<in TJob> where TJob : IJobInternal
	{
		string GetJobText(TJob job);
	}
}
