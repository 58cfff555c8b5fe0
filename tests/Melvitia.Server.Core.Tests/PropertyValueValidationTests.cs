using System.Collections.Generic;
using Melvitia.Server.Core.Providers;
using Xunit;
using HostViews = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.Tests
{
    public class PropertyValueValidationTests
    {
        [Fact]
        public void ANullValueForALongPropertyIsReportedAsTheWrongType()
        {
            var definitions = new Dictionary<string, vtip.PropertyDefinition> { ["FileSize"] = new vtip.PropertyDefinition("FileSize", "Size", null, vtip.DataType.Long) };
            var value = new HostViews.PropertyValue("item1", "FileSize", null, null);

            Assert.False(CoreProvider.CorePropertyHelper.IsValidPropertyValue(definitions, ref value, out string message));
            Assert.Contains("Actual Data Type: null", message);
        }
    }
}
