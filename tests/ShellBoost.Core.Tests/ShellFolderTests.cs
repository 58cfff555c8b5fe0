using callback.ShellBoost.Core;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class ShellFolderTests
    {
        [Fact]
        public void GetItem_FindsAnItemTwoLevelsBelowTheRoot()
        {
            var root = new Root(new ShellItemIdList(new StringKeyShellItemId("Drive")));
            var projects = new Folder(root, new StringKeyShellItemId("Projects"));
            var plan = new ShellItem(projects, new StringKeyShellItemId("plan.pdf"));
            root.Child = projects;
            projects.Child = plan;

            Assert.Same(plan, root.GetItem(plan.IdList));
        }

        private sealed class Root : RootShellFolder
        {
            public Root(ShellItemIdList idList) : base(idList) { }

            public ShellItem Child { get; set; }

            public override ShellItem GetItem(ShellItemId id) => Child.Id.Equals(id) ? Child : null;
        }

        private sealed class Folder : ShellFolder
        {
            public Folder(ShellFolder parent, ShellItemId id) : base(parent, id) { }

            public ShellItem Child { get; set; }

            public override ShellItem GetItem(ShellItemId id) => Child.Id.Equals(id) ? Child : null;
        }
    }
}
