using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDriveErrorHandler
{
    void Dispose();
}
