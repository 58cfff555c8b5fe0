using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using SysPath = System.IO.Path;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// Copy of Properties::Definition object for serialization.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class PropertyDefinition
{
    public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
    {
        Id = id;
        DisplayName = displayName;
        ValueDataType = valueDataType;
        // None means no separate display type; only the five-argument constructor sets one.
        DisplayDataType = DataType.None;
        FormatString = formatString;
    }

    public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType)
        :this(id, displayName, formatString, valueDataType)
    {
        DisplayDataType = displayDataType;
    }

    /// <summary>
    /// A null source throws NullReferenceException before any field is set.
    /// </summary>
    public PropertyDefinition(vtip.PropertyDefinition source)
        : this(source.Id, 
            source.DisplayName, 
            source.FormatString, 
            source.ValueDataType.ToEnum<DataType>(), 
            source.DisplayDataType.ToEnum<DataType>()) {}
    
    /// <summary>
    /// Should correspond to the underlying source property id.
    /// All properties are in the form datasource.propdef.id
    /// Plugins need must make their ids globally unique so as not to conflict with non-plugin properties.
    /// </summary>
    [DataMember]
    public string Id { get; private set; }

    [DataMember]
    public string DisplayName { get; private set; }

    [DataMember]
    public DataType ValueDataType { get; private set; }

    [DataMember]
    public DataType DisplayDataType { get; private set; }

    /// <summary>
    /// Native formatting code used to display the value string.
    /// Needs to align to explorer.exe property formatting options.
    /// </summary>
    [DataMember]
    public string FormatString { get; private set; }

    /// <summary>
    /// Ids match case-insensitively, so "A.b" and "a.B" are the same definition.
    /// </summary>
    public override bool Equals(object obj)
    {
        var def = obj as PropertyDefinition;
        if (def == null)
            return false;
        return String.Equals(Id, def.Id, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Id is hashed case-insensitively to match Equals, so "A.b" and "a.B" hash
    /// the same; a null Id hashes to zero.
    /// </summary>
    public override int GetHashCode() => Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
}

/// <summary>
/// Copy of Properties::Settings.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class PropertySettings
{
    public vtip.PropertySettings ToTip() => new vtip.PropertySettings()
    {
        ThumbnailSize = ThumbnailSize,
    };

    [DataMember]
    public int ThumbnailSize { get; internal set; }
}

/// <summary>
/// Copy of Properties::Values for serialization.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class PropertyValues
{
    /// <summary>
    /// Starts with an empty list so AddValue and Merge can add straight away.
    /// </summary>
    public PropertyValues()
    {
        Values = new List<PropertyValue>();
    }

    public PropertyValues(vtip.PropertyValues source)
    {
        // A null source or a null source list leaves Values null, and a later AddValue or Merge on
        // it throws NullReferenceException.
        Values = source?.Values?.Select(v => new PropertyValue(v)).ToList();
    }

    internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
    {
        Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
    }

    /// <summary>
    /// Entries are appended, never replaced, so merging a value for the same item and property
    /// twice keeps both.
    /// </summary>
    internal void Merge(PropertyValues valuesToMerge)
    {
        if (valuesToMerge == null)
            return;

        // Throws NullReferenceException if the merged object was built from a null source and so
        // has null Values.
        foreach(var value in valuesToMerge.Values)
        {
            // DisplayValue goes in as the override, so a value with no display text keeps a null
            // DisplayValue.
            AddValue(value.DataSourceId, value.RelativePath, value.PropertyDefinitionId, value.Value, value.DisplayValue);
        }
    }

    [DataMember]
    public IList<PropertyValue> Values { get; private set; }
}

/// <summary>
/// Represents a copy of Properties::Value.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
[KnownType(typeof(ImageInfo))]
internal class PropertyValue
{
    public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
    {
        DataSourceId = dataSourceId;
        RelativePath = relativePath;
        PropertyDefinitionId = propertyDefinitionId;
        Value = value;
        DisplayValue = null;
    }

    public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
        : this(dataSourceId, relativePath, propertyDefinitionId, value)
    {
        DisplayValue = displayValueOverride;
    }

    public PropertyValue(vtip.PropertyValue source)
        : this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue) { }

    [DataMember]
    public Guid DataSourceId { get; private set; }
    [DataMember]
    public string RelativePath { get; private set; }
    [DataMember]
    public string PropertyDefinitionId { get; private set; }
    [DataMember]
    public object Value { get; private set; }
    [DataMember]
    public object DisplayValue { get; private set; }

    /// <summary>
    /// Serialization-safe version of DisplayValue
    /// </summary>
    private string StrDisplayValue => DisplayValue?.ToString();
    /// <summary>
    /// Serialization-safe version of Value
    /// </summary>
    private string StrValue => Value?.ToString();

    /// <summary>
    /// Uses the display text first, then the value, and finally the type name when both are null.
    /// </summary>
    public override string ToString() => StrDisplayValue ?? StrValue ?? base.ToString();
}
}
