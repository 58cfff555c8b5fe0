// Stand-in (continued): shell items of file system paths and the shell's file operation (copy and
// move queued, then run together), done with System.IO here as there is no Explorer to ask.
// Conflicts are settled the way Explorer's default does it without asking: an existing item of the
// same name at the destination is kept, and the new one gets the next free " (n)" name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    public static partial class Shell32
    {
        [Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe")]
        public interface IShellItem
        {
        }

        [Guid("947aab5f-0a5c-4c13-b4d6-4bf7836fc9f8")]
        public interface IFileOperation
        {
            void CopyItem(IShellItem psiItem, IShellItem psiDestinationFolder, string? pszCopyName, object? pfopsItem);

            void MoveItem(IShellItem psiItem, IShellItem psiDestinationFolder, string? pszNewName, object? pfopsItem);

            void PerformOperations();
        }

        /// <summary>The shell item of a full file system path.</summary>
        public static HRESULT SHCreateItemFromParsingName(string? pszPath, object? pbc, Guid riid, out object? ppv)
        {
            ppv = null;
            if (string.IsNullOrEmpty(pszPath) || !Path.IsPathRooted(pszPath))
            {
                return HRESULT.E_INVALIDARG;
            }

            if (riid != typeof(IShellItem).GUID)
            {
                return HRESULT.E_NOINTERFACE;
            }

            ppv = new PathShellItem(Path.GetFullPath(pszPath));
            return HRESULT.S_OK;
        }

        [Guid("3ad05575-8857-4850-9277-11b85bdb8e09")]
        public class CFileOperation : IFileOperation
        {
            private readonly List<(string Source, string DestinationFolder, string Name, bool Move)> _queued = new List<(string, string, string, bool)>();

            public void CopyItem(IShellItem psiItem, IShellItem psiDestinationFolder, string? pszCopyName, object? pfopsItem) => Queue(psiItem, psiDestinationFolder, pszCopyName, false);

            public void MoveItem(IShellItem psiItem, IShellItem psiDestinationFolder, string? pszNewName, object? pfopsItem) => Queue(psiItem, psiDestinationFolder, pszNewName, true);

            /// <summary>Runs the queued items in order; nothing queued is an error, as in the shell.</summary>
            public void PerformOperations()
            {
                if (_queued.Count == 0)
                {
                    throw new COMException("No operations were queued.", unchecked((int)0x8000FFFF));
                }

                foreach (var (source, destinationFolder, name, move) in _queued)
                {
                    var destination = FreeName(destinationFolder, name);
                    if (Directory.Exists(source))
                    {
                        if (move)
                        {
                            Directory.Move(source, destination);
                        }
                        else
                        {
                            CopyDirectory(source, destination);
                        }
                    }
                    else if (move)
                    {
                        File.Move(source, destination);
                    }
                    else
                    {
                        File.Copy(source, destination);
                    }
                }

                _queued.Clear();
            }

            private void Queue(IShellItem item, IShellItem destinationFolder, string? name, bool move)
            {
                var source = ((PathShellItem)item).Path;
                var folder = ((PathShellItem)destinationFolder).Path;
                _queued.Add((source, folder, name ?? Path.GetFileName(source), move));
            }

            private static string FreeName(string folder, string name)
            {
                var candidate = Path.Combine(folder, name);
                for (var i = 2; File.Exists(candidate) || Directory.Exists(candidate); i++)
                {
                    candidate = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + Path.GetExtension(name));
                }

                return candidate;
            }

            private static void CopyDirectory(string source, string destination)
            {
                Directory.CreateDirectory(destination);
                foreach (var file in Directory.GetFiles(source))
                {
                    File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
                }

                foreach (var directory in Directory.GetDirectories(source))
                {
                    CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)));
                }
            }
        }

        private sealed class PathShellItem : IShellItem
        {
            internal PathShellItem(string path) => Path = path;

            internal string Path { get; }
        }
    }
}
