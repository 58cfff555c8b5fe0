using System;
using System.Collections.Generic;
using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost.Currency
{
    /// <summary>
    /// A common file dialog event as the folder handles it.
    /// </summary>
    public interface IFileDialogEventsArgs
    {
        FileDialogEventType Type { get; }

        bool IsFileSave { get; }

        IntPtr Hwnd { get; }

        /// <summary>The file system paths of the chosen items.</summary>
        IEnumerable<string> GetResultFilePaths();

        /// <summary>The file system path of the chosen item.</summary>
        string GetResultFilePath();
    }
}
