using System;
using System.IO;
using Melvitia.Core.Utils;
using Xunit;

namespace Melvitia.Core.Tests
{
    public sealed class SubscriptionStorePathResolverTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "core-stores-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void A_store_can_be_created_for_a_key_whose_base64_holds_a_slash()
        {
            // "ab?cd" is "YWI/Y2Q=" in Base64.
            string storePath = (string)SubscriptionStorePathResolver.GetStorePath(_folder, "acc", "ab?cd", ".db");

            File.WriteAllText(storePath, string.Empty);

            Assert.True(File.Exists(storePath));
        }
    }
}
