/*
 * Presents a remote add-in's provider configuration as IFileOperationProviderConfiguration. Each
 * property read makes a blocking unary gRPC call whose request is the shared Empty message. Only
 * the two IsNull flags are cached: they are read once in the constructor, so the remote side must
 * be reachable when the wrapper is built. Every later read of DisplayName, Icon and the rest goes
 * over the wire again. The sub-configuration wrappers arrive already built and are handed out only
 * when the remote side reported them present.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;
using System;
using System.Collections.Generic;
using FileOperationProviderConfiguration = JALVIREX.AddIns.Protobufs.FileOperationProviderConfiguration;
using Guid = System.Guid;
using String = System.String;

namespace JALVIREX.Core.gRPC
{
    internal sealed class FileOperationProviderConfigurationWrapper : IFileOperationProviderConfiguration
    {
        private readonly FileOperationProviderConfiguration.FileOperationProviderConfigurationClient _client;
        private readonly IProtobufFactory _protoBufFactory;
        private readonly IFilePropertyServiceConfiguration _filePropertyServiceConfiguration;
        private readonly IFileReferenceServiceConfiguration _fileReferenceServiceConfiguration;

        public FileOperationProviderConfigurationWrapper(FileOperationProviderConfiguration.FileOperationProviderConfigurationClient client,
            IProtobufFactory protoBufFactory,
            IFilePropertyServiceConfiguration filePropertyServiceConfiguration,
            IFileReferenceServiceConfiguration fileReferenceServiceConfiguration)
        {
            _client = client;
            _protoBufFactory = protoBufFactory;
            _filePropertyServiceConfiguration = filePropertyServiceConfiguration;
            _fileReferenceServiceConfiguration = fileReferenceServiceConfiguration;
            // Both flags are a snapshot taken during construction, so a later change on the remote
            // side is never seen. A failed call throws out of the constructor, and then no wrapper
            // exists.
            FileReferenceServiceConfigurationIsNull = _client.FileReferenceServiceConfigurationIsNull(Empty).Value;
            FilePropertyServiceConfigurationIsNull = _client.FilePropertyServiceConfigurationIsNull(Empty).Value;
        }

        /// <summary>
        /// Fetched from the factory on every use rather than stored.
        /// </summary>
        private Empty Empty => _protoBufFactory.Empty;

        #region IFile operation provider configuration stuff

        public String DisplayName
        {
            get { return _client.DisplayName(Empty).Value; }
        }

        public Byte[] Icon
        {
            // ToByteArray copies the reply's ByteString into a new array on each read, so callers
            // may modify the result without affecting anything else.
            get { return _client.Icon(Empty).ToByteArray(); }
        }

        public IEnabledStatusCfg Enabled
        {
            // The reply message is returned as the interface itself, which compiles only because
            // the generated message type implements IEnabledStatusCfg; the same holds for the
            // other Cfg getters.
            get { return _client.Enabled(Empty); }
        }

        public IIntegerCfg Instances
        {
            get { return _client.Instances(Empty); }
        }

        public IProcessesTypeCfg Processes
        {
            get { return _client.Processes(Empty); }
        }

        public IBoolCfg LoadOnDemand
        {
            get { return _client.LoadOnDemand(Empty); }
        }

        public IIntegerCfg UnloadAfterMinutesOfInactivity
        {
            get { return _client.UnloadAfterMinutesOfInactivity(Empty); }
        }

        public IBoolCfg ShowAboutInfo
        {
            get { return _client.ShowAboutInfo(Empty); }
        }

        public String Version
        {
            get { return _client.Version(Empty).Value; }
        }

        public Byte[] BrandLogo
        {
            get { return _client.BrandLogo(Empty).ToByteArray(); }
        }

        public String ReleaseInfo
        {
            get { return _client.ReleaseInfo(Empty).Value; }
        }

        public String Copyright
        {
            get { return _client.Copyright(Empty).Value; }
        }

        public String LicenseInfoSource
        {
            get { return _client.LicenseInfoSource(Empty).Value; }
        }

        public String Credits
        {
            get { return _client.Credits(Empty).Value; }
        }

        public Guid UniqueId
        {
            // Guid.Parse throws FormatException on each read if the remote string is not a valid
            // GUID.
            get { return Guid.Parse(_client.UniqueId(Empty).Value); }
        }

        private bool FileReferenceServiceConfigurationIsNull { get; }

        private bool FilePropertyServiceConfigurationIsNull { get; }

        public IFileReferenceServiceConfiguration FileReferenceServiceConfiguration
        {
            get
            {
                // Returns null instead of the pre-built wrapper when the remote side reported no
                // configuration at construction time.
                if (FileReferenceServiceConfigurationIsNull) return null;
                return _fileReferenceServiceConfiguration;
            }
        }

        public IFilePropertyServiceConfiguration FilePropertyServiceConfiguration
        {
            get
            {
                if (FilePropertyServiceConfigurationIsNull) return null;
                return _filePropertyServiceConfiguration;
            }
        }

        public IEnumerable<IProviderProperty> Properties()
        {
            var fileProperties = _client.Properties(Empty);
            // The server-streamed replies are adapted into a synchronous sequence of provider
            // properties, and each call to Properties opens a new stream.
            return fileProperties.ResponseStream.ReadAllAsync().ToEnumerable();
        }
        #endregion
    }
}
