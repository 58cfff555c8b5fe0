/*
 * Adds a list of selectable options to the base section field config. Every other constructor
 * argument is forwarded unchanged to the base record.
 */
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel;

internal sealed record DetailPanelSectionSelectFieldConfig: DetailPanelSectionFieldConfig
{
    /// <summary>
    /// The setter is init-only, so a with-expression can replace the value. It stays null when no
    /// options are supplied.
    /// </summary>
    public IReadOnlyList<DetailPanelSectionFieldOption>? Options { get; init; }

    public DetailPanelSectionSelectFieldConfig(
        string FieldId,
        SchemaDataType? DataType = null,
        string? Format = null,
        string? Label = null,
        bool? Error = null,
        string? ErrorMessage = null,
        string? ErrorIconPlacement = null,
        IReadOnlyList<DetailPanelSectionFieldOption>? Options = null
    ): base(
        FieldId,
        DataType,
        Format,
        Label,
        Error,
        ErrorMessage,
        ErrorIconPlacement
    )
    {
        // The base constructor takes no options, so they are stored here after it runs.
        this.Options = Options;
    }
}
