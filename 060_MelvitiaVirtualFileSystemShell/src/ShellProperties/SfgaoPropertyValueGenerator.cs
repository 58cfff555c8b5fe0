/*
 * Computes the SFGAO attribute flags reported for a shell item: a fixed base set chosen by whether
 * the item is a file or a folder, widened with the rename, move and delete capabilities read from
 * the item's information.
 */
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using WindowsShell = callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.VirtualFileSystem.Shell.ShellProperties
{
    internal class SfgaoPropertyValueGenerator : ISfgaoPropertyValueGenerator
    {
        private const WindowsShell.SFGAO FolderSfgaoFlags = WindowsShell.SFGAO.SFGAO_CANCOPY | WindowsShell.SFGAO.SFGAO_CANLINK | WindowsShell.SFGAO.SFGAO_STORAGE | WindowsShell.SFGAO.SFGAO_HASPROPSHEET | WindowsShell.SFGAO.SFGAO_DROPTARGET | WindowsShell.SFGAO.SFGAO_STORAGEANCESTOR | WindowsShell.SFGAO.SFGAO_BROWSABLE | WindowsShell.SFGAO.SFGAO_FILESYSANCESTOR | WindowsShell.SFGAO.SFGAO_FOLDER | WindowsShell.SFGAO.SFGAO_FILESYSTEM | WindowsShell.SFGAO.SFGAO_HASSUBFOLDER;
        /// <summary>
        /// Unlike the folder set, files carry SFGAO_STREAM and SFGAO_ISSLOW and lack SFGAO_FOLDER,
        /// SFGAO_BROWSABLE, SFGAO_HASSUBFOLDER and the ancestor flags.
        /// </summary>
        private const WindowsShell.SFGAO FileSfgaoFlags = WindowsShell.SFGAO.SFGAO_CANCOPY | WindowsShell.SFGAO.SFGAO_CANLINK | WindowsShell.SFGAO.SFGAO_STORAGE | WindowsShell.SFGAO.SFGAO_HASPROPSHEET | WindowsShell.SFGAO.SFGAO_ISSLOW | WindowsShell.SFGAO.SFGAO_STREAM | WindowsShell.SFGAO.SFGAO_FILESYSTEM;

        /// <summary>
        /// Null info is treated as a folder and gets only the base folder set with no capability
        /// flags. For example, a file whose info allows renaming and deleting but not moving yields
        /// FileSfgaoFlags plus SFGAO_CANRENAME and SFGAO_CANDELETE, without SFGAO_CANMOVE.
        /// </summary>
        public WindowsShell.SFGAO GetForItem(IFileSystemObjectExtendedInformation info)
        {
            WindowsShell.SFGAO sfgaoFlags = info is object && !info.IsFolder ? FileSfgaoFlags : FolderSfgaoFlags;

            if (info is object)
            { 
                if (info.CanRename)
                {
                    sfgaoFlags |= WindowsShell.SFGAO.SFGAO_CANRENAME;
                }

                if (info.CanMove)
                {
                    sfgaoFlags |= WindowsShell.SFGAO.SFGAO_CANMOVE;
                }

                if (info.CanDelete)
                {
                    sfgaoFlags |= WindowsShell.SFGAO.SFGAO_CANDELETE;
                }
            }
            return sfgaoFlags;
        }
    }
}
