/*
 * Declares an empty subclass of the generic culture singleton base, parameterised with itself.
 */
using Autodesk.Common.Globalize;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    {
    }
}
