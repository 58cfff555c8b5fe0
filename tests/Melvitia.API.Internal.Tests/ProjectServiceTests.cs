using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.ProjectService;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.ProjectService;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.API.Internal.Tests
{
    public class ProjectServiceTests
    {
        /// <summary>Answers each call by member name; a null answer gives the member type's default.</summary>
        public class Fake : DispatchProxy
        {
            public Func<string, object[], object> Answer;

            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                Answer(targetMethod.Name, args) ?? (targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null);
        }

        private static T Make<T>(Func<string, object[], object> answer)
        {
            var fake = DispatchProxy.Create<T, Fake>();
            ((Fake)(object)fake).Answer = answer;
            return fake;
        }

        private static RemoteFolder Folder(string id, IFileSystemId parentId, string kind) =>
            new RemoteFolder(new FileSystemId(id, ""), parentId, new FileSystemName(id), id, default, default,
                properties: new Dictionary<string, IFileSystemPropertyValue> { ["Kind"] = new FileSystemPropertyValue(kind) });

        [Fact]
        public async Task Subscribing_without_search_keeps_the_projects_own_properties_on_its_folder()
        {
            var root = new FileSystemId("root", "");
            var hubFolder = Folder("Hub", root, "hub");
            var projectFolder = Folder("Bridge", hubFolder.Id, "project");
            var project = Make<IProject>((name, _) => name switch { "get_Id" => new ProjectId("p1"), "get_DriveType" => "L2FS", "get_HubUrn" => "h1", _ => null });
            var hub = Make<IHub>((name, _) => name == "get_Id" ? "h1" : null);
            var remoteFileSystem = Make<IRemoteFileSystem>((name, args) => name switch
            {
                "get_RootFolderId" => root,
                "GetChildrenAsync" => Task.FromResult(new GetChildrenResponse(new[] { args[1] == root ? hubFolder : projectFolder }, false)),
                "IsHubMatch" or "IsProjectMatch" => true,
                _ => null,
            });
            IReadOnlyCollection<ISubscriptionFolder> folders = null;
            var services = new ServiceCollection()
                .AddInternalApiBusinessLogic()
                .AddSingleton(Make<IProjectManager>((name, _) => name == "GetProjectsAsync" ? Task.FromResult<IEnumerable<IProject>>(new[] { project }) : Task.FromResult<IEnumerable<IHub>>(new[] { hub })))
                .AddSingleton(Make<IRemoteFileSystemResolver>((_, _) => remoteFileSystem))
                .AddSingleton(Make<IRemoteFileSystemCommonFactory>((_, _) => null))
                .AddSingleton(Make<ISubscriptionFactory>((_, args) => { folders = (IReadOnlyCollection<ISubscriptionFolder>)args[1]; return null; }))
                .AddSingleton(Make<ISubscriptionManager>((name, _) => name == "GetAll" ? Array.Empty<ISubscription>() : Task.FromResult<IReadOnlyCollection<ISubscription>>(Array.Empty<ISubscription>())))
                .AddSingleton(Make<IResponseFactory>((_, _) => null))
                .AddSingleton(Make<IValidatedFeatureFlags>((_, _) => null))
                .BuildServiceProvider();

            await services.GetRequiredService<ISubscribeToProject>().ExecuteAsync(Make<ISubscribeToProjectRequest>((_, _) => "p1"));

            Assert.Equal(new object[] { "hub", "project" }, folders.Select(f => f.Properties["Kind"].Value));
        }
    }
}
