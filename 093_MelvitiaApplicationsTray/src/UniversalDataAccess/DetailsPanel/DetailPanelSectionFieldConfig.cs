/*
 * Describes detail panel section fields as immutable records that System.Text.Json reads and
 * writes polymorphically, picking the text, link or select variant from the "valueType" property.
 * Each variant repeats the shared constructor parameters and passes them on to the abstract base.
 * The base in turn hands FieldId, DataType and Format to DisplayFieldConfig.
 */
using System.Text.Json.Serialization;

namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    /// <summary>
    /// Definition of a details panel section field. The concrete variant is selected on the
    /// wire through the "valueType" discriminator.
    /// </summary>
    [JsonPolymorphic(TypeDiscriminatorPropertyName = "valueType")]
    [JsonDerivedType(typeof(DetailPanelSectionTextFieldConfig), "text")]
    [JsonDerivedType(typeof(DetailPanelSectionLinkFieldConfig), "link")]
    [JsonDerivedType(typeof(DetailPanelSectionSelectFieldConfig), "select")]
    internal abstract record class DetailPanelSectionFieldConfig(
        string FieldId,
        SchemaDataType? DataType = null,
        string? Format = null,
        string? Label = null,
        bool? Error = null,
        string? ErrorMessage = null,
        string? ErrorIconPlacement = null
    ) : DisplayFieldConfig(FieldId, DataType, Format);

    /// <summary>
    /// Adds Editable and Placeholder. Both default to null, so a missing property stays null rather
    /// than becoming false or an empty string.
    /// </summary>
    internal sealed record class DetailPanelSectionTextFieldConfig(
        string FieldId,
        SchemaDataType? DataType = null,
        string? Format = null,
        string? Label = null,
        bool? Error = null,
        string? ErrorMessage = null,
        string? ErrorIconPlacement = null,
        bool? Editable = null,
        string? Placeholder = null
    ) : DetailPanelSectionFieldConfig(FieldId, DataType, Format, Label, Error, ErrorMessage, ErrorIconPlacement);

    /// <summary>
    /// Adds Href. The shared arguments are forwarded by position, so their order must match the
    /// base constructor.
    /// </summary>
    internal sealed record class DetailPanelSectionLinkFieldConfig(
        string FieldId,
        SchemaDataType? DataType = null,
        string? Format = null,
        string? Label = null,
        bool? Error = null,
        string? ErrorMessage = null,
        string? ErrorIconPlacement = null,
        string? Href = null
    ) : DetailPanelSectionFieldConfig(FieldId, DataType, Format, Label, Error, ErrorMessage, ErrorIconPlacement);

    /// <summary>
    /// A positional record holding a required value/label pair. Two options are equal only when
    /// both strings match.
    /// </summary>
    internal sealed record DetailPanelSectionFieldOption(
        string Value,
        string Label
    );
}
