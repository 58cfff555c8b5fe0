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

    /// <summary>How values are formatted for display; null when shown as they are.</summary>
    public string? FormatString { get; set; }

    /// <summary>The type of the stored value.</summary>
    public PropertyDataType ValueDataType => DataType;

    /// <summary>The type in which the value is shown; the stored type unless set otherwise.</summary>
    public PropertyDataType DisplayDataType
    {
        get => _displayDataType ?? DataType;
        set => _displayDataType = value;
    }

    /// <summary>Whether viewers show the property; true unless set otherwise.</summary>
    public bool IsVisible { get; set; } = true;

    private PropertyDataType? _displayDataType;
}
