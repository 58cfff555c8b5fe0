using System.Globalization;
using System.Text;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDriveErrorHandler
{
    void Dispose();
}
