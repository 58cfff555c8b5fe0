using Autodesk.Common.Windows.Extensions;
using Melvitia.Server.Core.Properties;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void PathTooLongTooltipAndSyncIconLoadFromTheEmbeddedResources()
        {
            string tooltip = ResourceUtil.GetPathTooLongToolTip(new string('a', 300));

            Assert.Contains("300", tooltip);
            Assert.DoesNotContain("{", tooltip);

            using var icon = Resources.SyncIcon;
            Assert.Equal(16, icon.Width);
            Assert.NotEmpty(icon.ToByteArray());
        }
    }
}
