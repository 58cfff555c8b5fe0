using System;
using System.Text;
using Autodesk.Common.Logging;
using Melvitia.RemoteFileSystem.Common.PermanentIds;
using Xunit;

namespace Melvitia.RemoteFileSystem.Common.Tests
{
    public class PermanentIdTests
    {
        private static readonly ILogger Logger = NoOpLogger.Instance;

        [Fact]
        public void FilePermanentIdRoundTripsWithTheDataManagementIds()
        {
            var id = PermanentIdUtilities.GeneratePermanentIdFromWrapper(new PermanentIdWrapper
            {
                Type = PermanentIdUtilities.FileType,
                PId = new FilePermanentId { AccountId = "hub-1", ProjectId = "proj-1", FileUrn = "urn:lineage:1", CreatedVersionUrn = "urn:version:1?version=1" },
            });

            var parsed = PermanentIdUtilities.ParsePermanentId(id, Logger);

            Assert.True(parsed.HasValue);
            Assert.Equal("urn:pid:file:1", parsed!.Value.Type);
            var file = parsed.Value.PId.DeserializeAndValidateFilePermanentId(Logger);
            Assert.NotNull(file);
            Assert.Equal("urn:lineage:1", file!.FileUrn);
            Assert.Equal("urn:version:1?version=1", file.CreatedVersionUrn);
            Assert.Equal("b.hub-1", file.BimAccountId);
            Assert.Equal("b.proj-1", file.BimProjectId);
            Assert.True(PermanentIdUtilities.ValidateBIMExtraIds(file, Logger));
            // The same content is no folder id.
            Assert.Null(PermanentIdUtilities.DeserializeAndValidateFolderPermanentId(parsed.Value.PId, Logger));
        }

        [Fact]
        public void ProjectIdOfAnL2FSDriveNamesItsRootFolder()
        {
            var id = PermanentIdUtilities.GeneratePermanentIdFromWrapper(new L2FSPermanentIdWrapper
            {
                Type = "urn:pid:project:1",
                PId = new ProjectPermanentId { AccountId = "hub-2", ProjectId = "proj-2", RootFolderUrn = "urn:root:2" },
            });

            var (type, pid) = PermanentIdUtilities.ParsePermanentId(id, Logger)!.Value;

            Assert.Equal("urn:pid:project:1", type);
            Assert.Equal("urn:root:2", PermanentIdUtilities.DeserializeAndValidateProjectPermanentId(pid, Logger)!.RootFolderUrn);
        }

        [Theory]
        [InlineData("{\"lineageUrn\":\"urn:x\"}")]
        [InlineData("bm90IGpzb24=")]
        [InlineData("eyJ0eXBlIjoidXJuOnBpZDpmaWxlOjEifQ==")]
        public void WhatIsNoPermanentIdIsNull(string permanentId)
        {
            Assert.Null(PermanentIdUtilities.ParsePermanentId(permanentId, Logger));
        }

        [Fact]
        public void IdWithoutProjectIsRefused()
        {
            var id = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"type\":\"urn:pid:folder:1\",\"pid\":{\"folderUrn\":\"urn:f\"}}"));
            var (_, pid) = PermanentIdUtilities.ParsePermanentId(id, Logger)!.Value;

            Assert.Null(pid.DeserializeAndValidateFolderPermanentId(Logger));
            Assert.False(PermanentIdUtilities.ValidateBIMExtraIds(new FolderPermanentId { FolderUrn = "urn:f", ProjectId = "p" }, Logger));
        }
    }
}
