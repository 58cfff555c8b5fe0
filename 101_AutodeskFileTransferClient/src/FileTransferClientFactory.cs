/*
 * Builds a dependency injection container on first use and resolves the internal factory from it;
 * later calls reuse that factory, so every client created by this instance shares one container.
 * Lazy's default mode runs CreateInternalFactory at most once, even with concurrent callers.
 */
using Autodesk.FileTransfer.Client.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Autodesk.FileTransfer.Client
{
    public class FileTransferClientFactory
    {
        private readonly Lazy<IFileTransferClientInternalFactory> _lazyInternalFactory;

        public FileTransferClientFactory()
        {
            _lazyInternalFactory = new Lazy<IFileTransferClientInternalFactory>(CreateInternalFactory);
        }

        public IFileTransferClient CreateFileTransferClient(IClientConfiguration clientConfiguration)
        {
            return _lazyInternalFactory.Value.CreateFileTransferClient(clientConfiguration);
        }

        private IFileTransferClientInternalFactory CreateInternalFactory()
        {
            var serviceCollection = new ServiceCollection();

            serviceCollection.AddFileTransferClientInternal();

            var provider = serviceCollection.BuildServiceProvider();

            // Throws if the registration step did not add IFileTransferClientInternalFactory.
            return provider.GetRequiredService<IFileTransferClientInternalFactory>();
        }
    }
}
