/*
 * Produces text for a sync conflict. GetConflictDescription picks a file or folder resource
 * string, depending on whether the local side is a file operation. GetSupportDiagnostics joins the
 * current local time with the local and remote paths and hashes.
 */
using System;
using System.Text;
using Melvitia.Core.Properties;
using SyncEngine.Model;

namespace Melvitia.Core.ExtensionMethods;

public static class DiffConflictExtensions
{
    internal static string GetConflictDescription(this DiffConflict diffRecordConflict) 
        => diffRecordConflict.Local.IsFileOperation ? Resources.SyncConflictDescription_File : Resources.SyncConflictDescription_Folder;
    
    internal static string GetSupportDiagnostics(this DiffConflict diffRecordConflict)
    {
        var stringBuilder = new StringBuilder();
        // The time is formatted with the current culture, so this text varies by machine locale.
        stringBuilder.Append(DateTime.Now);
        stringBuilder.Append($"Local Path = {diffRecordConflict.Local.Path}");
        stringBuilder.Append($"Local Hash = {diffRecordConflict.Local.Object.Hash}");
        stringBuilder.Append($"Remote Path = {diffRecordConflict.Remote.Path}");
        stringBuilder.Append($"Remote Hash = {diffRecordConflict.Remote.Object.Hash}");
        return stringBuilder.ToString();
    }
}
