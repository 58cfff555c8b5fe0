using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileOpener
{
    bool OpenFileNew(IntPtr parentWindowHandle, string fullPath, string ipjFilePath);
}
