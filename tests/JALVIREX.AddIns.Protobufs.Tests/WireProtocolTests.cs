using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using JALVIREX.AddIns.Contracts;
using Xunit;

namespace JALVIREX.AddIns.Protobufs.Tests
{
    /// <summary>The schema and the services the host and the add-in processes talk through.</summary>
    public class WireProtocolTests
    {
        [Fact]
        public void ExistingDescriptorsResolveAgainstTheNewSchemaFiles()
        {
            var configuration = FileOperationProviderConfigurationReflection.Descriptor.Services.Single();
            var properties = GetFilePropertiesResultReflection.Descriptor.MessageTypes.Single();

            Assert.Equal("ProviderProperty", configuration.Methods.Single(m => m.Name == "Properties").OutputType.Name);
            Assert.Equal("FileProperty", properties.FindFieldByName("FileProperties").MessageType.Name);
            Assert.Equal("Initialize", FileOperationProviderReflection.Descriptor.Services.Single().Methods.Single().Name);
            Assert.Equal(10, FilePropertyServiceReflection.Descriptor.Services.Single().Methods.Count);
            Assert.Equal("FileReferenceServiceConfigurationMessage", ConfigurationService.Descriptor.Methods.Single().OutputType.Name);
        }

        [Fact]
        public void LogMessagesDeconstructAsTheHostLoggerExpects()
        {
            var id = System.Guid.NewGuid();
            var message = new LogMessageEndMessage(id, "done", null, null, new Dictionary<string, object> { ["file"] = "a.dwg", ["none"] = null });

            var (readId, text, eventType, endTime, properties) = LogMessageEndMessage.Parser.ParseFrom(Google.Protobuf.MessageExtensions.ToByteArray(message));

            Assert.Equal((id, "done", (System.Diagnostics.TraceEventType?)null, (System.DateTime?)null), (readId, text, eventType, endTime));
            Assert.Equal("a.dwg", properties["file"]);
            Assert.Null(properties["none"]);
        }

        private sealed class References : FileReferenceService.FileReferenceServiceBase
        {
            private readonly IContractToProtobufFactory _factory = new ContractToProtobufFactory(new ProtobufFactory());

            public override Task<GetReferencesResult> GetReferences(GetReferencesMessage request, ServerCallContext context)
            {
                var reference = new FileReference("1", request.File.FileName + ".xref", "", UpdateSupport.True, request.Properties);
                return Task.FromResult(new GetReferencesResult(new[] { reference }, null, null, false));
            }
        }

        [Fact]
        public async Task FileReferenceServiceAnswersOverGrpc()
        {
            var server = new Server
            {
                Services = { FileReferenceService.BindService(new References()) },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) },
            };
            server.Start();
            var channel = new Channel("127.0.0.1", server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
            try
            {
                var client = new FileReferenceService.FileReferenceServiceClient(channel);
                IGetReferencesResult result = await client.GetReferencesAsync(
                    new GetReferencesMessage(new SourceFile("a.dwg"), new Dictionary<string, string> { ["k"] = "v" }));

                var reference = result.References.Single();
                Assert.Equal("a.dwg.xref", reference.Path);
                Assert.Equal("v", reference.Metadata["k"]);
            }
            finally
            {
                await channel.ShutdownAsync();
                await server.ShutdownAsync();
            }
        }
    }
}
