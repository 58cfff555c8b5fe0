/*
 * A job that also exposes its size in bytes.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IFileTransferJob : IJob
	{
		long SizeInBytes { get; }
	}
}
