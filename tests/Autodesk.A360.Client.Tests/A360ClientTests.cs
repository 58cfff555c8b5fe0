using System;
using System.Threading.Tasks;
using Autodesk.A360.Client.Entities;
using Autodesk.A360.Client.Implementation;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using Xunit;

namespace Autodesk.A360.Client.Tests
{
    public class A360ClientTests
    {
        private static A360Client Client() => new A360Client(new FluentRestClientFactory().Create(new RestClientPipelineBuilder(),
            new RestClientOptions { Host = new UriFragment { Scheme = "http", Host = "127.0.0.1:1", Path = "a360" } }));

        [Fact]
        public async Task RequestWithoutItsIdIsRefusedBeforeAnyCall()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => Client().GetItem(null!));
            var ex = await Assert.ThrowsAsync<ArgumentNullException>(() => Client().GetItem(new GetItemRequest()));
            Assert.Equal("request.ItemId", ex.ParamName);
        }
    }
}
