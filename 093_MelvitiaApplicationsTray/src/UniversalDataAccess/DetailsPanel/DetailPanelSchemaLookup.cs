/*
 * Immutable records describing a details panel: a tab holds a list of sections, and each section
 * may carry field configs and an error banner. Every parameter with a default is left null when
 * omitted.
 */
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel;

internal sealed record DetailPanelSectionSchema(
    string SectionId,
    string Title,
    bool? DefaultExpanded = null,
    IReadOnlyList<DetailPanelSectionFieldConfig>? Fields = null,
    SectionErrorBanner? ErrorBanner = null
);

internal sealed record DetailPanelTabSchema(
    string TabId,
    string Label,
    IReadOnlyList<DetailPanelSectionSchema> Sections
);

/// <summary>
/// Only the primary title is required; the secondary text and icon are optional.
/// </summary>
internal sealed record DisplaySchema(
    DisplayFieldConfig PrimaryTitle,
    DisplayFieldConfig? SecondaryText = null,
    DisplayFieldConfig? Icon = null
);

internal sealed record UdaStaticView(string Kind, string? DriveName = null, string? ErrorMessage = null);
