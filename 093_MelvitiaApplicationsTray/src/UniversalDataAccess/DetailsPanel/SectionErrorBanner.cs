/*
 * A section's error banner: a required message and an optional resolve label.
 */
namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel;

internal sealed record SectionErrorBanner(string Message, string? ResolveLabel = null);
