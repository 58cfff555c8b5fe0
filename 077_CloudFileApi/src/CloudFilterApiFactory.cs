/*
 * Creates IPipe instances as the library Pipe, either with its default setup or with the given
 * PipeOptions passed through.
 */
namespace CloudFileApi
{
    using System.IO.Pipelines;
    using Melvitia.Common.Utilities.IO;

    internal sealed class CloudFilterApiFactory : ICloudFilterApiFactory
    {
        public IPipe CreatePipe()
        {
            return new Melvitia.Common.Utilities.IO.Pipe();
        }

        public IPipe CreatePipe(PipeOptions pipeOptions)
        {
            return new Melvitia.Common.Utilities.IO.Pipe(pipeOptions);
        }
    }
}
