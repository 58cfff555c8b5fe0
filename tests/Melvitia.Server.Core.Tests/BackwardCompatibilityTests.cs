using System.Linq;
using Melvitia.Server.Services;
using Xunit;
using v3 = Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.Tests
{
    public class BackwardCompatibilityTests
    {
        [Fact]
        public void InternalStatusBecomesTheSameNamedVersionStatus()
        {
            Assert.Equal(v3.CommandStatus.Failure, vtip.CommandStatus.Failure.ToEnum<v3.CommandStatus>());
            Assert.Equal(v3.CommandStatus.Async, vtip.CommandStatus.Async.ToEnum<v3.CommandStatus>());
        }

        [Fact]
        public void CombinedDropEffectsKeepEveryFlag()
        {
            var effect = (vtip.DropEffect.Copy | vtip.DropEffect.Move).ToEnum<v3.DropEffect>();

            Assert.Equal(v3.DropEffect.Copy | v3.DropEffect.Move, effect);
        }

        [Fact]
        public void InternalCommandIsCopiedWithItsFlagsAndChildren()
        {
            var child = new vtip.Command("child", "Child", null, false);
            var command = new vtip.Command("parent", "Parent", null, new[] { child }, true, true, false)
            {
                IsEnabled = false,
                IsModal = false,
                HasUserInterface = false,
                IsBeginningOfGroup = true,
            };

            var copy = new v3.Command(command);

            Assert.Equal("parent", copy.Id);
            Assert.True(copy.IsDefaultCommand);
            Assert.True(copy.IsChecked);
            Assert.False(copy.IsEnabled);
            Assert.False(copy.IsModal);
            Assert.False(copy.HasUserInterface);
            Assert.True(copy.IsBeginningOfGroup);
            Assert.Equal("child", copy.ChildCommands.Single().Id);
        }
    }
}
