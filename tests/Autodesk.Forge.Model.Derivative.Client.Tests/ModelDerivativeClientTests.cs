using System;
using System.Threading.Tasks;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Autodesk.Forge.Model.Derivative.Client.Tests
{
    public class ModelDerivativeClientTests
    {
        [Fact]
        public async Task ThumbnailWithoutDesignIsRefusedBeforeAnyCall()
        {
            var client = new ModelDerivativeClient(NullLogger<ModelDerivativeClient>.Instance, new FluentRestClientFactory().Create(new RestClientPipelineBuilder(),
                new RestClientOptions { Host = new UriFragment { Scheme = "http", Host = "127.0.0.1:1", Path = "md" } }));
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.GetThumbnail(null!));
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.GetThumbnail(new GetThumbnailRequest()));
        }
    }
}
