using System;
using Autodesk.Data.Model;
using Xunit;

namespace Autodesk.Data.Model.Tests
{
    [Collection("OSS_SDK_HOST")]
    public class OSSEndpointInfoTests
    {
        [Fact]
        public void HostSettingReplacesTheBuiltInHostAndKeepsThePath()
        {
            Environment.SetEnvironmentVariable("OSS_SDK_HOST", "http://127.0.0.1:5080/");
            try
            {
                var info = new OSSEndpointInfo(Endpoint.Production);
                Assert.Equal("http://127.0.0.1:5080", info.APIEndpoint);
                Assert.Equal("http://127.0.0.1:5080", info.UploadEndpoint);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OSS_SDK_HOST", null);
            }
            Assert.StartsWith("https://", new OSSEndpointInfo(Endpoint.Production).APIEndpoint);
        }

        [Fact]
        public void EndpointReadBeforeItIsSetThrows()
        {
            Assert.Throws<EndPointInfoNotSet>(() => new OSSEndpointInfo(Endpoint.Custom).APIEndpoint);
        }
    }
}
