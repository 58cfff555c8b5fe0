/*
 * Carries the details of one executed home screen command: its ID, job command ID and source, each
 * required to be non-blank, plus whether the home screen should close afterwards.
 */
using System;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

internal class CommandInfoEventArgs : EventArgs {
    /// <summary>
    /// Defaults ShouldCloseHomeScreen to true.
    /// </summary>
    public CommandInfoEventArgs(string id, string jobCommandId, string source) : this(id, jobCommandId, source, true) { }
    public CommandInfoEventArgs(string id, string jobCommandId, string source, bool shouldCloseHomeScreen) {
        Check.IsNotNullOrWhitespace(id, nameof(id));
        Check.IsNotNullOrWhitespace(jobCommandId, nameof(jobCommandId));
        Check.IsNotNullOrWhitespace(source, nameof(source));

        Id = id;
        JobCommandId = jobCommandId;
        Source = source;
        ShouldCloseHomeScreen = shouldCloseHomeScreen;
    }

    public string Id { get; }
    public string JobCommandId { get; }
    public string Source { get; }
    public bool ShouldCloseHomeScreen { get; }
}
