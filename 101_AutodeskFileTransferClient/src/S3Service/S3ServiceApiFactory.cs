/*
 * Lets the OAuth2 client-factory base create IS3ServiceApi instances by wrapping a fluent REST
 * client, built from the base's options and pipeline builder, in S3ServiceApi.
 */
using System;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using JetBrains.Annotations;

namespace Autodesk.FileTransfer.Client.S3Service
{
    internal class S3ServiceApiFactory : OAuth2ClientFactoryBase<IS3ServiceApi>, IS3SerivceApiClientFactory
    {
        #region vars

        private readonly IFluentRestClientFactory _fluentRestClientFactory;
        #endregion
        #region constructor

        public S3ServiceApiFactory(
            IServiceProvider serviceProvider,
            IFluentRestClientFactory fluentRestClientFactory)
            : base(serviceProvider, false)
        {
            _fluentRestClientFactory = fluentRestClientFactory;
        }
        #endregion

        #region methods

        public override IS3ServiceApi CreateBare(
            RestClientOptions options,
            Http.Pipeline.IRestClientPipelineBuilder builder)
        {
            // A new fluent client and a new S3ServiceApi are made on every call; the factory holds
            // only the client factory.
            return new S3ServiceApi(_fluentRestClientFactory.Create(builder, options));
        }
        #endregion
    }
}
