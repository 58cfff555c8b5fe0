using System;
using System.Globalization;
using System.Resources;

namespace Autodesk.Common.Globalize;

public static class CultureUtilities
{
    /// <summary>
    /// True when the resources of <paramref name="resourcesType"/> (a generated resources class)
    /// have a set for the culture or its neutral parent (the assembly's neutral language counts);
    /// the invariant fallback doesn't.
    /// </summary>
    public static bool IsCultureAvailableFromResources(Type resourcesType, string cultureName)
    {
        CultureInfo culture;
        try
        {
            culture = CultureInfo.GetCultureInfo(cultureName);
        }
        catch (CultureNotFoundException)
        {
            return false;
        }
        var manager = new ResourceManager(resourcesType);
        var neutral = (NeutralResourcesLanguageAttribute?)Attribute.GetCustomAttribute(resourcesType.Assembly, typeof(NeutralResourcesLanguageAttribute));
        for (var c = culture; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
        {
            if (string.Equals(neutral?.CultureName, c.Name, StringComparison.OrdinalIgnoreCase) || manager.GetResourceSet(c, true, false) != null)
                return true;
        }
        return false;
    }
}
