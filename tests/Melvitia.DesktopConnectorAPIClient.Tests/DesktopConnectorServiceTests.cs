using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Autodesk.Common.Windows.ServiceModel;
using Autodesk.DesktopConnector.API;
using Melvitia.DesktopConnectorAPIClient;
using Melvitia.DesktopConnectorAPIClient.V7;
using Xunit;

namespace Melvitia.DesktopConnectorAPIClient.Tests;

public sealed class DesktopConnectorServiceTests : IDisposable
{
    /// <summary>The API's side: one cloud folder with one drop command; running it is recorded.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    private sealed class Api : IDesktopConnectorServiceV7
    {
        public readonly List<(string CommandId, string Container, string[] Paths, bool Move)> Executed = new();

        public ItemWithWorkspace[] GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItem) =>
            fullPathToWorkspaceItem.Select(p => p == "/drive/Project"
                ? new ItemWithWorkspace { Item = new Item { Id = new ItemId("folder-7") }, WorkspacePath = "/drive" }
                : new ItemWithWorkspace()).ToArray();

        public Command[] GetDropCommands(ExecutionContext executionContext, ClipboardDataObject clipboardData, ItemId container)
        {
            if (container.Data != "folder-7")
            {
                throw new FaultException("unknown container");
            }

            return new[] { new Command { Id = "upload", DisplayName = "Upload " + clipboardData.PublicFilePaths.Count + " files", IsEnabled = true } };
        }

        public CommandResult ExecuteDropCommandWithMoveEffect(ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles)
        {
            lock (Executed)
            {
                Executed.Add((command.Id!, container.Data, clipboardData.PublicFilePaths.ToArray(), moveFiles));
            }

            return new CommandResult();
        }
    }

    /// <summary>
    /// The API reached over HTTP on 127.0.0.1 (a free port): Mono's named-pipe channel serves only one call per
    /// connection and its TCP sessions hang on close, so the tests use a request-reply transport.
    /// </summary>
    private sealed class HttpBindingDetails : IWcfServiceBindingDetails
    {
        public HttpBindingDetails(int port, string path)
        {
            EndpointAddress = new Uri($"http://127.0.0.1:{port}/{path}");
        }

        public string Endpoint => EndpointAddress.AbsolutePath;
        public string BindingNamespace => "urn:tests";
        public Uri EndpointAddress { get; }
        public System.ServiceModel.Channels.Binding CreateBinding() => new BasicHttpBinding { SendTimeout = TimeSpan.FromSeconds(30), OpenTimeout = TimeSpan.FromSeconds(30) };
    }

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private readonly Api _api = new();
    private readonly ServiceHost _host;
    private readonly IWcfServiceBindingDetails _binding;

    public DesktopConnectorServiceTests()
    {
        _binding = new HttpBindingDetails(FreePort(), "dc-api-tests");
        _host = new ServiceHost(_api);
        _host.AddServiceEndpoint(typeof(IDesktopConnectorServiceV7), _binding.CreateBinding(), _binding.EndpointAddress);
        _host.Open(TimeSpan.FromSeconds(30));
    }

    public void Dispose() => _host.Abort();

    [Fact]
    public void Drop_commands_of_a_cloud_folder_are_offered_and_run_on_the_files()
    {
        var factory = new DesktopConnectorServiceFactory(_binding);
        var files = new[] { "/home/me/a.dwg", "/home/me/b.dwg" };

        using (var service = factory.Create())
        {
            var folder = service.GetCloudItemId("/drive/Project");
            Assert.NotNull(folder);

            var command = Assert.Single(service.GetDropCommands(folder!, files));
            Assert.Equal("Upload 2 files", command.Name);

            service.ExecuteDropCommandWithMoveEffect(command, folder!, files, true);
        }

        var executed = Assert.Single(_api.Executed);
        Assert.Equal("upload", executed.CommandId);
        Assert.Equal("folder-7", executed.Container);
        Assert.Equal(files, executed.Paths);
        Assert.True(executed.Move);
    }

    [Fact]
    public void A_path_outside_the_cloud_has_no_item()
    {
        using var service = new DesktopConnectorServiceFactory(_binding).Create();

        Assert.Null(service.GetCloudItemId("/home/me/elsewhere"));
    }

    [Fact]
    public void A_fault_or_an_unreachable_api_becomes_an_api_exception()
    {
        using (var service = new DesktopConnectorServiceFactory(_binding).Create())
        {
            Assert.Throws<ApiException>(() => service.GetDropCommands(new ItemId("other"), new[] { "/home/me/a.dwg" }).ToList());
        }

        var nowhere = new HttpBindingDetails(FreePort(), "nowhere");
        using var unreachable = new DesktopConnectorServiceFactory(nowhere).Create();
        Assert.Throws<ApiException>(() => unreachable.GetCloudItemId("/drive/Project"));
    }
}
