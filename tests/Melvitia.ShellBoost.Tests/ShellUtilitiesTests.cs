using System.Linq;
using Autodesk.Common.IO;
using callback.ShellBoost.Core;
using Melvitia.ShellBoost;
using Xunit;

namespace Melvitia.ShellBoost.Tests
{
    public class ShellUtilitiesTests
    {
        [Fact]
        public void IdListWithoutParsingAppendsOneIdPerNameToACopyOfTheRoot()
        {
            var root = new ShellItemIdList(new StringKeyShellItemId("root"));

            var idList = ShellUtilities.GetIdListWithoutParsing(root, new RelativePath(@"a\b"));

            Assert.Equal(3, idList.IdCount);
            Assert.Equal(1, root.IdCount);
            Assert.Equal(@"root\a\b", ShellUtilities.ShellItemIdsToRelativePath(idList));
        }

        [Fact]
        public void RelativeIdListTakesBothSeparatorsAndSkipsEmptyNames()
        {
            var idList = ShellUtilities.GetRelativeIdListWithoutParsing(new RelativePath(@"a/b\c\"));

            Assert.Equal(@"a\b\c", ShellUtilities.ShellItemIdsToRelativePath(idList));
        }

        [Fact]
        public void EmptyPathGivesTheRootAndNoRelativePath()
        {
            var root = new ShellItemIdList(new StringKeyShellItemId("root"));

            Assert.Equal(root, ShellUtilities.GetIdListWithoutParsing(root, RelativePath.Empty));
            Assert.Null(ShellUtilities.ShellItemIdsToRelativePath(ShellUtilities.GetRelativeIdListWithoutParsing(RelativePath.Empty)));
        }

        [Fact]
        public void IdsWithoutANameGiveNoRelativePath()
        {
            var idList = new ShellItemIdList(new StringKeyShellItemId("a"), new GuidKeyShellItemId(System.Guid.NewGuid()));

            Assert.Null(ShellUtilities.ShellItemIdsToRelativePath(idList));
        }

        [Fact]
        public void EqualIdListsAreEquivalentAndNullIsNot()
        {
            var idList1 = ShellUtilities.GetRelativeIdListWithoutParsing(new RelativePath(@"a\b"));
            var idList2 = ShellUtilities.GetRelativeIdListWithoutParsing(new RelativePath(@"a\b"));

            Assert.True(ShellUtilities.ShellItemIdListsAreEquivalent(idList1, idList2));
            Assert.True(ShellUtilities.ShellItemIdListsAreEquivalent(null, null));
            Assert.False(ShellUtilities.ShellItemIdListsAreEquivalent(idList1, null));
            Assert.False(ShellUtilities.ShellItemIdListsAreEquivalent(null, idList2));
        }

        [Fact]
        public void OutsideAShellCallItemsAreVirtual()
        {
            Assert.False(ShellUtilities.ShouldUseFileSystemAttributes());
        }

        [Fact]
        public void DefaultFileAttributesAreFileSystemOnesAndHiddenOnRequest()
        {
            var visible = ShellUtilities.GetDefaultFileAttributes(isHidden: false);
            var hidden = ShellUtilities.GetDefaultFileAttributes(isHidden: true);

            Assert.True(visible.HasFlag(callback.ShellBoost.Core.WindowsShell.SFGAO.SFGAO_FILESYSTEM));
            Assert.False(visible.HasFlag(callback.ShellBoost.Core.WindowsShell.SFGAO.SFGAO_HIDDEN));
            Assert.Equal(visible | callback.ShellBoost.Core.WindowsShell.SFGAO.SFGAO_HIDDEN, hidden);
        }
    }
}
