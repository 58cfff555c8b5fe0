using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileOpener
{
    bool OpenFileNew(IntPtr parentWindowHandle, string fullPath, string ipjFilePath);

    /// <summary>Hands the uri to the application registered for its scheme.</summary>
    void OpenAppHandlerUri(string appHandlerUri);
}
