using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.Core.Permissions;
using Melvitia.Core.Permissions.Tree;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class PermissionEvaluatorTests
    {
        private sealed class ReadOnlyTree : IPermissionTree
        {
            public bool IsReadOnly(string relativePath) => true;
        }

        [Fact]
        public void A_folder_claimed_by_another_subscription_stays_read_only_when_the_first_one_lets_it_go()
        {
            var evaluator = new PermissionEvaluator(NoOpLogger.Instance);
            var first = new FileSystemId("subscription-1", "a");
            var second = new FileSystemId("subscription-2", "b");
            var shared = new Dictionary<string, string> { ["urn:folder"] = "Folder" };

            // The first tree is set again without the folder after the second one claimed it.
            evaluator.SetTree(first, new ReadOnlyTree(), shared);
            evaluator.SetTree(second, new ReadOnlyTree(), shared);
            evaluator.SetTree(first, new ReadOnlyTree(), new Dictionary<string, string>());
            Assert.True(evaluator.IsReadOnly("urn:folder"));

            // The first subscription is removed after the second one claimed the folder again.
            evaluator.SetTree(first, new ReadOnlyTree(), shared);
            evaluator.SetTree(second, new ReadOnlyTree(), shared);
            evaluator.RemoveTree(first);
            Assert.True(evaluator.IsReadOnly("urn:folder"));
        }
    }
}
