using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using callback.ShellBoost.Core;

#pragma warning disable BASICLOGGER001

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Represents IDataObject that holds data to be used for cut/copy & paste file operations
    /// </summary>
    public class ShellDataObjectClipboard : IShellDataObject, IReadOnlyShellDataObject
    {
        private readonly object _dataObject;

        /// <summary>
        /// Factory method for setting the filepaths that will be written to to the clipboard
        /// </summary>
        /// <param name="selectedFiles">Paths to data to copy/cut for copy and paste file operations</param>
        /// <param name="preferredEffect">Indicates whether we are going to apply a move of copy operation when user pastes data later</param>
        public ShellDataObjectClipboard(IEnumerable<FileSystemPath> selectedFiles, DragDropEffects preferredEffect)
        {
            Check.IsNotNull(selectedFiles, nameof(selectedFiles));

            _dataObject = ShellDataObject.CreateShellDataObject();
            SetFilePaths(selectedFiles);
            // The effect is stored as 4 bytes of the int value; for example, Move (2) becomes
            // bytes 02 00 00 00, and ReadPreferredEffect decodes it.
            ShellDataObjectFormat.SetHGlobalFormat(_dataObject, "Preferred DropEffect", BitConverter.GetBytes((int)preferredEffect));
        }

        /// <summary>
        /// Constructor that obtains file paths from system clipboard
        /// </summary>
        public ShellDataObjectClipboard()
        {
            // When the clipboard is empty, a blank object is used so the reads below return empty
            // results or null.
            _dataObject = Clipboard.GetDataObject() ?? ShellDataObject.CreateShellDataObject();
        }

        /// <inheritdoc cref="IShellDataObject.GetFilePaths" />
        public IEnumerable<FileSystemPath> GetFilePaths()
        {
            return ShellDataObjectFormat.GetCF_HDROP(_dataObject).Select(f => new FileSystemPath(f)).ToArray();
        }

        /// <inheritdoc cref="IShellDataObject.SetFilePaths" />
        public void SetFilePaths(IEnumerable<FileSystemPath> fileSystemPaths)
        {
            var paths = fileSystemPaths.Select(fsp => fsp.Value);

            ShellDataObjectFormat.SetCF_HDROP(_dataObject, paths);
        }

        /// <summary>
        /// Always returns empty set as no ICDX drive file yet supports File group descriptor
        /// </summary>
        public IEnumerable<ShellDataObjectFileDescriptor> GetFileDescriptors()
        {
            return Enumerable.Empty<ShellDataObjectFileDescriptor>();
        }

        /// <inheritdoc cref="IReadOnlyShellDataObject.Read" />
        public string? Read(string key)
        {
            var data = ShellDataObjectFormat.GetBytes(_dataObject, key);

            // Encoding.Default is the system ANSI code page; Write uses the same encoding, so
            // values round-trip only on the same machine.
            return data is null ? null : System.Text.Encoding.Default.GetString(data);
        }

        /// <inheritdoc cref="IShellDataObject.Write" />
        public void Write(string key, string data)
        {
            ShellDataObjectFormat.SetHGlobalFormat(_dataObject, key, System.Text.Encoding.Default.GetBytes(data));
        }

        /// <inheritdoc cref="IShellDataObject.FinalizeToClipboard" />
        public void FinalizeToClipboard()
        {
            // The data stays on the clipboard after exit, and setting it is retried 20 times at
            // 100 ms intervals when the clipboard is busy.
            Clipboard.SetDataObject(_dataObject, true, 20, 100);
        }

        /// <inheritdoc cref="IReadOnlyShellDataObject.ReadPreferredEffect" />
        public DragDropEffects ReadPreferredEffect()
        {
            var preferredDropEffectData = ShellDataObjectFormat.GetBytes(_dataObject, "Preferred DropEffect", null, false);
            // Missing data is read as None; the data is assumed to be at least 4 bytes long.
            return preferredDropEffectData is null ? DragDropEffects.None : (DragDropEffects)BitConverter.ToInt32(preferredDropEffectData, 0);
        }
    }
}
