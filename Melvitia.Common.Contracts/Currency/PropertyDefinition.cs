namespace Melvitia.Common.Contracts.Currency;

/// <summary>A property that a drive can show for its items: its key, the name shown and its type.</summary>
public sealed class PropertyDefinition
{
    public PropertyDefinition(string key, string displayName, PropertyDataType dataType, bool isEditableByUser = false)
    {
        Key = key;
        DisplayName = displayName;
        DataType = dataType;
        IsEditableByUser = isEditableByUser;
    }

    public string Key { get; }

    /// <summary>The key by which drives and viewers name the property.</summary>
    public string Id => Key;

    public string DisplayName { get; }

    public PropertyDataType DataType { get; }

    public bool IsEditableByUser { get; }
}
