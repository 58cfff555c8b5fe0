using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;

#pragma warning disable SA1649
/// <summary>
/// Sub class to store information about permanent item ID and the item ID
/// </summary>
/// <param name="PermanentId">permanent ID</param>
/// <param name="ProjectId">project ID/path</param>
/// <param name="ItemId">item ID/path</param>
internal sealed record PermanentIdItemInfo(string PermanentId, ProjectId ProjectId, string ItemId);
#pragma warning restore SA1649
