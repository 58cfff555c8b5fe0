/*
 * Synchronous base for commands shown in the tray menu or toolbar. It stores the id, job command
 * id, name, icon and toolbar text, and reports enabled, visible and unchecked unless a subclass
 * overrides these. The name and toolbar text are protected fields, so subclasses such as
 * LegacyCommand can test them directly. GetName, IsCheckable and the toolbar getters are virtual.
 */
using Autodesk.Extensions;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Commands
{
    internal class RenderedCommand : Command, IRenderedCommand
    {
        protected readonly string Name;
        protected readonly string ToolbarDisplayName;
        protected readonly string ToolbarToolTip;

        public RenderedCommand(
            CommandId id,
            string name,
            RenderedCommandOptions options = RenderedCommandOptions.None,
            string iconSource = null,
            string toolbarDisplayName = null,
            string toolbarToolTip = null,
            JobCommandId jobCommandId = JobCommandId.Undefined)
        {
            Id = id;
            JobCommandId = jobCommandId;
            Name = name;
            // Decided once, at construction. Only the Checkable flag counts, so None leaves the
            // command uncheckable.
            IsCheckable = options.HasFlag(RenderedCommandOptions.Checkable);
            IconSource = iconSource;
            ToolbarDisplayName = toolbarDisplayName;
            ToolbarToolTip = toolbarToolTip;
        }

        public CommandId Id { get; }

        public JobCommandId JobCommandId { get; }

        public virtual bool IsCheckable { get; }

        public string IconSource { get; }

        // The default behavior of enabling always minimizes the surface
        // area for a naive inheriter to mistakenly disable the command.
        public override bool CanExecute(object parameter) => true;

        public virtual string GetName() => Name;

        /// <summary>
        /// Only null triggers the fallback to GetName, so overriding GetName also changes the
        /// default toolbar label.
        /// </summary>
        public virtual string GetToolbarDisplayName() => ToolbarDisplayName ?? GetName();

        public virtual string GetToolbarToolTip() => ToolbarToolTip ?? string.Empty;

        public virtual bool IsVisible() => true;

        public virtual bool GetChecked() => false;
    }
}
