using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The icon an item is shown with. Two values are equal when their icon files are (ignoring case).</summary>
public sealed class ItemIconInformation : IItemIconInformation, IEquatable<ItemIconInformation>
{
    public ItemIconInformation(FilePath iconPath)
    {
        IconPath = iconPath;
    }

    public FilePath IconPath { get; }

    public bool Equals(ItemIconInformation? other) =>
        other != null && string.Equals(IconPath?.ToString(), other.IconPath?.ToString(), StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object? obj) => Equals(obj as ItemIconInformation);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(IconPath?.ToString() ?? string.Empty);
}
