/*
 * Creates IPipe instances, either without arguments or from given System.IO.Pipelines PipeOptions.
 */
using Melvitia.Common.Utilities.IO;
using System.IO.Pipelines;

namespace CloudFileApi
{
	public interface ICloudFilterApiFactory
	{
		IPipe CreatePipe();

		IPipe CreatePipe(PipeOptions pipeOptions);
	}
}
