/*
 * Exposes a job value id both as a string and as bytes.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IJobValueId
	{
		string Value { get; }
		byte[] ValueAsBytes { get; }
	}
}
