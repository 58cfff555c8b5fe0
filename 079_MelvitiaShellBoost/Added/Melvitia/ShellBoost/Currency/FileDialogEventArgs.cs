using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.ShellBoost.Currency
{
    /// <summary>
    /// A ShellBoost file dialog event seen through <see cref="IFileDialogEventsArgs"/>.
    /// </summary>
    public class FileDialogEventArgs : IFileDialogEventsArgs
    {
        private readonly callback.ShellBoost.Core.FileDialogEventArgs _args;

        public FileDialogEventArgs(callback.ShellBoost.Core.FileDialogEventArgs args)
        {
            _args = args ?? throw new ArgumentNullException(nameof(args));
        }

        public callback.ShellBoost.Core.FileDialogEventType Type => _args.Type;

        public bool IsFileSave => _args.IsFileSave;

        public IntPtr Hwnd => _args.Hwnd;

        public IEnumerable<string> GetResultFilePaths() => _args.ResultsIdLists?.Select(l => l.GetPath()).Where(p => p != null).ToArray() ?? Array.Empty<string>();

        public string GetResultFilePath() => _args.ResultIdList?.GetPath();
    }
}
