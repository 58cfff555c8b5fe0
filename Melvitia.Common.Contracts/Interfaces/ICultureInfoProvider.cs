using System.Globalization;
using Autodesk.Common.Globalize;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ICultureInfoProvider
{
    CultureInfo GetCultureInfo();

    void Initialize();
}
