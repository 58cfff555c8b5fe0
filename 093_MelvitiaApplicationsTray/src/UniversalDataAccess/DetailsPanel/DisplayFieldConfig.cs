namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    /// <summary>
    /// Base definition for a UDA Data Explorer display field: a stable <see cref="FieldId"/>,
    /// an optional <see cref="DataType"/>, and an optional <see cref="Format"/> token.
    /// </summary>
    internal record class DisplayFieldConfig(
        string FieldId,
        SchemaDataType? DataType = null,
        string? Format = null)
    {
    }
}
