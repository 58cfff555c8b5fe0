/*
 * Declares a closed-file notification record that passes its tick count, path, name, file id and
 * process info unchanged to FileSystemNotification and adds IClosedFileSystemNotification.
 */
#pragma warning disable



using Melvitia.VirtualFileSystem.Contracts;

using System.Runtime.CompilerServices;

using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts;

using System.IO;

namespace CloudFileApi;

internal sealed record class ClosedFileSystemNotification(ulong CreationTickCount, string Path, string Name, long FileId, ProcessInfo ProcessInfo) : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo), IClosedFileSystemNotification;
