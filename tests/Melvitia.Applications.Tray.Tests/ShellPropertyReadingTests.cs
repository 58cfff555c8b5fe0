using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.ShellBoost;
using Xunit;
using TrayShellPropertyDefinition = Melvitia.Applications.Tray.ShellBoost.ShellPropertyDefinition;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// Explorer's columns: the tray turns each of the server's property definitions into a shell definition, and the shell
/// extension reads an item's stored text by that definition's data type.
/// </summary>
public class ShellPropertyReadingTests
{
    private static TrayShellPropertyDefinition Definition(DataType type) =>
        new TrayShellPropertyDefinition(new PropertyDefinition("Prop." + type, type.ToString(), "", type, type, true, new[] { "Prop.StatusIcon" }));

    [Fact]
    public void A_property_of_each_type_the_tray_maps_is_read_by_its_type()
    {
        var properties = new Dictionary<string, string>
        {
            ["Prop.String"] = "Rev B",
            ["Prop.DateTime"] = "2024-03-05T10:20:30",
            ["Prop.Decimal"] = "42",
            ["Prop.Boolean"] = "True",
        };
        object Read(DataType type) => ShellItemCommon.GetTypeSafePropertyValue(NoOpLogger.Instance, Definition(type), properties);

        Assert.Equal("Rev B", Read(DataType.String));
        Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 30), Read(DataType.DateTime));
        Assert.Equal(42L, Read(DataType.Decimal));
        Assert.Equal(true, Read(DataType.Boolean));
        // An image column has no value of its own: it is fetched through its derived properties (the icon is then built
        // in a Windows property store, which needs propsys.dll).
        Assert.Equal(new[] { "Prop.StatusIcon" }, ShellItemCommon.GetPropertiesToRetrieve(Definition(DataType.Image)));
    }
}
