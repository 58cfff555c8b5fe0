using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ICreateOnStartupDependencies
{

}
