/*
 * Presents a remote file property service configuration as IFilePropertyServiceConfiguration. Each
 * getter makes a new blocking gRPC call whose request is the shared Empty message, and returns the
 * reply message directly as the interface. Nothing is cached, so every read reaches the add-in and
 * may return a different value. Properties returns the server-streamed provider properties as a
 * synchronous sequence.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;
using System.Collections.Generic;
using FilePropertyServiceConfiguration = JALVIREX.AddIns.Protobufs.FileProperyServiceConfiguration;

namespace JALVIREX.Core.gRPC
{
    internal sealed class FilePropertyServiceConfigurationWrapper : IFilePropertyServiceConfiguration
    {
        private readonly FileProperyServiceConfiguration.FileProperyServiceConfigurationClient _client;
        private readonly IProtobufFactory _protoBufFactory;

        public FilePropertyServiceConfigurationWrapper(FileProperyServiceConfiguration.FileProperyServiceConfigurationClient client, IProtobufFactory protoBufFactory)
        {
            _client = client;
            _protoBufFactory = protoBufFactory;
        }

        private Empty Empty => _protoBufFactory.Empty;

        #region IFilePropertyServiceConfiguration

        /// <summary>
        /// Each expression-bodied getter issues a remote call on every access, so reading the same
        /// property twice makes two round trips.
        /// </summary>
        public IBoolCfg SupportCustomConfiguration => _client.SupportCustomConfiguration(Empty);

        public IEnabledStatusCfg Enabled => _client.Enabled(Empty);

        public IBoolCfg CacheEnabled => _client.CacheEnabled(Empty);

        public IBoolCfg ThreadSafe => _client.ThreadSafe(Empty);

        public IStringsCfg SupportedExtensions => _client.SupportedExtensions(Empty);

        public IStringsCfg UnsupportedExtensions => _client.UnsupportedExtensions(Empty);

        public IIntegerCfg Priority => _client.Priority(Empty);

        public IEnumerable<IProviderProperty> Properties()
        {
            var fileProperties = _client.Properties(Empty);
            // A new stream is opened on each call, and its items are read from the response stream
            // as the caller enumerates them.
            return fileProperties.ResponseStream.ReadAllAsync().ToEnumerable();
        }

        #endregion
    }
}
