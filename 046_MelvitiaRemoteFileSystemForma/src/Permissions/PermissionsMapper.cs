using System.Reflection;
using System.Runtime.Serialization;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.RemoteFileSystem.Forma.Permissions;

/// <summary>Shared mapping from Forma permission responses to canonical remote folder permissions.</summary>
internal static class PermissionsMapper
{
    /// <summary>
    /// Maps Forma permission actions (Control, Edit, Publish, PublishMarkup, Download, View) to canonical
    /// ByoDrive permission (Full, Write, Publish, PublishMarkup, Read, View, None) using a strict priority order.
    /// </summary>
    public static IReadOnlyList<RemoteFolderPermission> Map(IEnumerable<IPermissionResponse> permissionResponses)
    {
        // Entries without a urn are dropped, so the result can be shorter than the input.
        var res = new List<RemoteFolderPermission>();

        foreach (var permission in permissionResponses)
        {
            if (string.IsNullOrEmpty(permission.Urn)) continue;

            // Derive a single canonical permission when multiple actions exist.
            // Priority (highest -> lowest):
            // Control > Edit > Publish > PublishMarkup > Download > View > None
            var perm = DeriveCanonicalPermission(permission.Actions);
            res.Add(new RemoteFolderPermission(permission.Urn, perm));
        }

        return res;
    }

    /// <summary>
    /// Order is the priority: the first rule whose action is present wins, e.g. [View, Edit] maps
    /// to Write.
    /// </summary>
    private static readonly (PermissionType Type, CanonicalFilePermission Perm)[] PriorityRules = new[]
    {
        (PermissionType.Control, CanonicalFilePermission.FullControl),
        (PermissionType.Edit, CanonicalFilePermission.Edit),
        (PermissionType.Publish, CanonicalFilePermission.Upload),
        (PermissionType.PublishMarkup, CanonicalFilePermission.Markup),
        (PermissionType.Download, CanonicalFilePermission.Download),
        (PermissionType.View, CanonicalFilePermission.View),
    };

    private static CanonicalFilePermission DeriveCanonicalPermission(PermissionType[]? actions)
    {
        // Null or empty actions give None rather than an error.
        if (actions is null || actions.Length == 0) return CanonicalFilePermission.None;

        // Fast-path returns for exact matches using a compact rule table
        foreach (var (Type, Perm) in PriorityRules)
        {
            if (actions.Contains(Type))
                return Perm;
        }

        // Reached only when every action is outside the table.
        return CanonicalFilePermission.None;
    }
}

/// <summary>
/// Forces actions to a type that supports tolerant enum deserialization
/// </summary>
internal sealed class TolerantPermissionTypeArrayConverter : JsonConverter<PermissionType[]>
{
    // Precompute enum <-> wire value map (EnumMember value, else name), ignore-case
    private static readonly Dictionary<string, PermissionType> WireValueToEnum = BuildWireValueMap();

    /// <summary>
    /// Keys are the EnumMember value when set, else the field name; lookup ignores case, so "edit"
    /// and "Edit" both match.
    /// </summary>
    private static Dictionary<string, PermissionType> BuildWireValueMap()
    {
        var map = new Dictionary<string, PermissionType>(StringComparer.OrdinalIgnoreCase);

        // iterate public static fields of the enum
        var fields = typeof(PermissionType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
        foreach (var f in fields)
        {
            // Skips any public static field that is not an enum value.
            if (f.GetValue(null) is not PermissionType value) continue;

            var attr = f.GetCustomAttribute<EnumMemberAttribute>();
            var wire = attr?.Value ?? f.Name; // use EnumMember value if present, else CLR name
            // If two fields share a wire value, the later field overwrites the earlier.
            map[wire] = value;
        }

        return map;
    }

    public override PermissionType[]? ReadJson(JsonReader reader, Type objectType, PermissionType[]? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A JSON null stays null, which the mapper treats as None.
        if (reader.TokenType == JsonToken.Null) return null;

        // Expects an array; any other token makes JArray.Load throw.
        var arr = JArray.Load(reader);
        var list = new List<PermissionType>(arr.Count);

        foreach (var el in arr)
        {
            // Null elements are skipped; a non-string element throws on this cast.
            var s = (string?)el;
            if (s is null) continue;

            // Recognized values map normally; unknown values are skipped
            if (WireValueToEnum.TryGetValue(s, out var perm))
            {
                list.Add(perm);
            }
        }

        return [.. list];
    }

    public override void WriteJson(JsonWriter writer, PermissionType[]? value, JsonSerializer serializer)
    {
        // Read-only by design; serializing a model with this converter always throws.
        throw new NotSupportedException("This converter is read-only; serialization is not supported.");
    }
}
