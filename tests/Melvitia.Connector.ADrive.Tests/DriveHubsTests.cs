using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Extensions.Conversion;
using CloudServices;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.Forge.Common.Settings;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Connector.ADrive.Tests
{
    /// <summary>
    /// The user's drive hubs, read through the drive service client the connector registers, from the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class DriveHubsTests : IDisposable
    {
        internal static readonly object SettingsLock = new object();
        private readonly CloudServer _server = CloudServer.StartOnFreePort();

        public void Dispose() => _server.Dispose();

        private sealed class SignedIn : ISingleSignOnService
        {
            private readonly UserInfo _user;

            public SignedIn(UserInfo user) => _user = user;

            public event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged;

            public bool IsInitialized => true;

            public SingleSignOnEnvironment Environment => default;

            public void Initialize(SingleSignOnInitializationSettings initializationSettings)
            {
            }

            public Uri SignUrlForBrowser(Uri url) => url;

            public string GetOAuth2Token(bool forceRefresh) => _user.Id;

            public bool IsOAuth2TokenExpired() => false;

            public bool IsOAuth2TokenAvailable() => true;

            public void RefreshOAuth2Token(bool synchronous)
            {
            }

            public bool IsLoginValid() => true;

            public UserInfo GetUserInfo() => _user;

            public bool LogOut() => false;
        }

        /// <summary>
        /// The connector reads the service's address from the Settings.xml shipped beside its assembly; it is filled in
        /// with the stand-in's, as a user fills in a setting.
        /// </summary>
        private (DriveMicroServiceHubCache Hubs, ServerSettings Settings) Connect(ISingleSignOnService sso)
        {
            lock (SettingsLock)
            {
                var file = Path.Combine(Path.GetDirectoryName(typeof(ServerSettings).Assembly.Location), "Settings.xml");
                var shipped = XDocument.Load(file);
                shipped.Root.Elements("Setting").Single(s => (string)s.Attribute("Key") == "DriveMicroserviceURI").SetAttributeValue("Value", new Uri(_server.BaseAddress, "drive"));
                shipped.Save(file);
                var services = new ServiceCollection().AddDriveMicroServiceThreeLegged(sso).BuildServiceProvider();
                var settings = new ServerSettings();
                var driveService = services.GetRequiredService<IDriveMicroService>();
                return (new DriveMicroServiceHubCache(settings, new DriveInfoCache(driveService, sso), sso), settings);
            }
        }

        private void Seed(string route, string json)
        {
            using var http = new HttpClient();
            http.PostAsync(new Uri(_server.BaseAddress, route), new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        [Fact]
        public void HubsAreTheUsersDriveAndTheDrivesSharedWithHim()
        {
            var annRoot = "urn:adsk.wipprod:fs.folder:co.ann";
            var bobRoot = "urn:adsk.wipprod:fs.folder:co.bob";
            Seed("drive/_drives", "{\"user\":\"ann\",\"collectionId\":\"co.ann\",\"rootFolderId\":\"" + annRoot.SafeUrlEncode_RFC6920() + "\",\"driveLicenseValid\":false,\"sharedDrives\":[" +
                "{\"collectionId\":\"co.bob\",\"rootFolderId\":\"" + bobRoot.SafeUrlEncode_RFC6920() + "\",\"driveWebUrl\":\"https://127.0.0.1/drive/bob\",\"driveOwner\":{\"userId\":\"bob\",\"emailId\":\"bob@example.com\",\"firstName\":\"Bob\",\"lastName\":\"Lee\"}}]}");
            var (hubs, _) = Connect(new SignedIn(new UserInfo("ann@example.com", "Ann", "Roe", "ann")));

            var all = hubs.GetHubs().Cast<IDriveHubDetails>().ToList();

            Assert.Equal(2, all.Count);
            Assert.Equal(DriveHubType.MyDrive, all[0].HubType);
            Assert.False(all[0].IsEntitled);
            Assert.Equal(annRoot, all[0].RootFolderUrn);
            Assert.Equal(DriveHubType.Shared, all[1].HubType);
            Assert.True(all[1].IsEntitled);
            Assert.Equal(bobRoot, all[1].RootFolderUrn);
            Assert.Equal("bob", all[1].OwnerId);
            Assert.Same(hubs.GetHubs(), hubs.GetHubs());
            Assert.Single(_server.Log, l => l == "GET /drive");
            hubs.Dispose();
        }

        [Fact]
        public void AUserWithoutADriveHasNoHubs()
        {
            var (hubs, _) = Connect(new SignedIn(new UserInfo("cy@example.com", "Cy", "Poe", "cy")));

            Assert.Empty(hubs.GetHubs());
            hubs.Dispose();
        }

        private sealed class Core : ICoreServices
        {
            public Core(ISingleSignOnService sso) => SingleSignOnService = sso;

            public Autodesk.Common.Logging.ILogger Logger => null;

            public ISingleSignOnService SingleSignOnService { get; }

            public ISettings Settings => null;

            public ISecureSettings SecureSettings => null;
        }

        private static string Share(string name, string owner, string permissions)
            => "{\"type\":\"folder\",\"name\":\"" + name + "\",\"title\":\"" + name + "\",\"size\":0,\"path\":[],\"versionNumber\":1," +
               "\"permissions\":{\"effective\":[" + permissions + "],\"explicit\":[]}," +
               "\"createdBy\":{\"userId\":\"" + owner + "\",\"emailId\":\"" + owner + "@example.com\",\"firstName\":\"" + owner + "\",\"lastName\":\"Lee\"}," +
               "\"lastModifiedBy\":{\"userId\":\"" + owner + "\",\"emailId\":\"" + owner + "@example.com\",\"firstName\":\"" + owner + "\",\"lastName\":\"Lee\"}," +
               "\"createdDate\":\"2024-05-01T10:00:00Z\",\"modifiedDate\":\"2024-05-02T10:00:00Z\"}";

        [Fact]
        public void FoldersSharedWithTheUserAreNamedAfterTheirOwnerAndViewOnlySharesTakeNoNewItems()
        {
            Seed("drive/_drives", "{\"user\":\"ann\",\"collectionId\":\"co.ann\"}");
            Seed("drive/_shares", "{\"user\":\"ann\",\"id\":\"" + "urn:adsk.wipprod:fs.folder:co.plans".SafeUrlEncode_RFC6920() + "\",\"attributes\":" + Share("Plans", "Bob", "\"Browse\",\"View\",\"Read\",\"Write\"") + "}");
            Seed("drive/_shares", "{\"user\":\"ann\",\"id\":\"" + "urn:adsk.wipprod:fs.folder:co.site".SafeUrlEncode_RFC6920() + "\",\"attributes\":" + Share("Site", "Cy", "\"Browse\",\"View\"") + "}");
            Seed("drive/_shares", "{\"user\":\"bob\",\"attributes\":" + Share("Other", "Cy", "\"Read\"") + "}");
            var sso = new SignedIn(new UserInfo("ann@example.com", "Ann", "Roe", "ann"));
            var (_, settings) = Connect(sso);
            var services = new ServiceCollection().AddDriveMicroServiceThreeLegged(sso).BuildServiceProvider();
            var driveService = services.GetRequiredService<IDriveMicroService>();
            var cache = new SharedFoldersCache(driveService, new DriveInfoCache(driveService, sso), new Core(sso), new Melvitia.Connector.Forge.Common.FileTransfer.FileTransfererFactory(),
                new Autodesk.Common.IO.FolderRelativePath("Shared with me"), settings, System.Threading.CancellationToken.None);

            var shares = cache.GetFolderShares().OrderBy(i => i.Name).ToList();

            Assert.Equal(new[] { "Bob Lee - Plans", "Cy Lee - Site" }, shares.Select(i => i.Name));
            Assert.Equal("urn:adsk.wipprod:fs.folder:co.plans", shares[0].Id);
            Assert.True(shares[0].CanCreate);
            Assert.False(shares[1].CanCreate);
            Assert.Contains(_server.Log, l => l == "GET /drive/collections/co.ann/shares/private/shared-with-me");
        }

        [Fact]
        public void AShareLargerThanTwoGigabytesIsListed()
        {
            Seed("drive/_drives", "{\"user\":\"ann\",\"collectionId\":\"co.ann\"}");
            Seed("drive/_shares", "{\"user\":\"ann\",\"id\":\"" + "urn:adsk.wipprod:fs.folder:co.big".SafeUrlEncode_RFC6920() + "\",\"attributes\":" + Share("Big", "Bob", "\"Read\"").Replace("\"size\":0", "\"size\":3000000000") + "}");
            var sso = new SignedIn(new UserInfo("ann@example.com", "Ann", "Roe", "ann"));
            var (_, settings) = Connect(sso);
            var driveService = new ServiceCollection().AddDriveMicroServiceThreeLegged(sso).BuildServiceProvider().GetRequiredService<IDriveMicroService>();
            var cache = new SharedFoldersCache(driveService, new DriveInfoCache(driveService, sso), new Core(sso), new Melvitia.Connector.Forge.Common.FileTransfer.FileTransfererFactory(),
                new Autodesk.Common.IO.FolderRelativePath("Shared with me"), settings, System.Threading.CancellationToken.None);

            Assert.Equal(new[] { "Bob Lee - Big" }, cache.GetFolderShares().Select(i => i.Name));
        }
    }
}
