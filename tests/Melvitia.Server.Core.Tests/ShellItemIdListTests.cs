using Melvitia.Server.Core.Service;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class ShellItemIdListTests
    {
        [Fact]
        public void TheParentOfATopLevelItemIsTheEmptyList()
        {
            // One 20-byte item (its first two bytes give its size) and the two-byte terminator.
            var pidl = new byte[22];
            pidl[0] = 20;

            var parent = new ShellItemIdList(pidl).RemoveLastId();

            Assert.Equal(0, parent.Count);
        }
    }
}
