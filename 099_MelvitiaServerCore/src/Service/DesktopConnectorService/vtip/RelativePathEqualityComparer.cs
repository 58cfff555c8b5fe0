/*
 * Compares relative paths ignoring letter case and leading or trailing backslashes, so \Proj\A\
 * equals proj\a.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    internal class RelativePathEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string s1, string s2)
        {
            return FixPath(s1) == FixPath(s2);
        }

        public int GetHashCode(string s)
        {
            return FixPath(s).GetHashCode();
        }

        /// <summary>
        /// A null string throws on ToLower; backslashes inside the path are kept.
        /// </summary>
        private static string FixPath(string s)
        {
            return s.ToLower(CultureInfo.CurrentCulture).Trim('\\');
        }
    }
}
