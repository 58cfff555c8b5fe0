/*
 * Picks the UI culture for localized text: the current thread's UI culture when the Resources type
 * reports resources for its IETF language tag, otherwise en-US.
 */
using System.Globalization;
using System.Threading;
using Autodesk.Common.Globalize;
using Melvitia.Server.Core.Properties;

namespace Melvitia.Server.Core.Utils
{
    public static class CultureUtilities
    {
        public static CultureInfo GetSupportedCultureForCurrentLanguage()
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
            return Autodesk.Common.Globalize.CultureUtilities.IsCultureAvailableFromResources(typeof (Resources), currentCulture.IetfLanguageTag) ? currentCulture : CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");
        }
    }
}
