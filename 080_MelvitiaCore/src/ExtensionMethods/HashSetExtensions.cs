/*
 * Adds a value to a string or SyncObjectId hash set. When the value is already present, the set is
 * left unchanged and a warning naming the set and the value is logged instead of throwing. Nothing
 * is logged when the logger is null.
 */
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.ExtensionMethods;

public static class HashSetExtensions
{
    public static void AddAndLogMoreDetailsOnDuplicate(this HashSet<string> hashSet, string value, string hashSetName,
        ILogger? logger)
    {
        if (!hashSet.Add(value))
        {
            // The braces are not interpolated here; the set name and the value go to the logger as
            // separate arguments.
            logger?.Log(LogType.Warning,
                "Duplicate hash set entry in {hashSetName} attempted for value: '{value}'", hashSetName, value);
        }
    }

    public static void AddAndLogMoreDetailsOnDuplicate(this HashSet<SyncObjectId> hashSet, SyncObjectId value,
        string hashSetName,
        ILogger? logger)
    {
        if (!hashSet.Add(value))
        {
            logger?.Log(LogType.Warning,
                "Duplicate hash set entry in {hashSetName} attempted for value: '{value}'", hashSetName, value.Value);
        }
    }
}
