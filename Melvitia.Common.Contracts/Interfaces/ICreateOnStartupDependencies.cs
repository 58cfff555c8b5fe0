using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ICreateOnStartupDependencies
{

}
