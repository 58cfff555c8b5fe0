/*
 * Async counterpart of RenderedCommand. It carries the id, optional job command id, icon and text
 * that a renderer needs, and defaults to enabled, visible and unchecked. Subclasses put their work
 * in ExecuteAsync and override IsVisible or GetChecked as needed. Unlike in RenderedCommand,
 * GetName is not virtual here.
 */
using Autodesk.Extensions;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Commands
{
    internal class RenderedAsyncCommand : AsyncCommand, IRenderedCommand
    {
        private readonly string _name;
        private readonly string _toolbarDisplayName;
        private readonly string _toolbarToolTip;

        public RenderedAsyncCommand(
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
            _name = name;
            // Only the Checkable flag is read, so the default None gives false.
            IsCheckable = options.HasFlag(RenderedCommandOptions.Checkable);
            IconSource = iconSource;
            _toolbarDisplayName = toolbarDisplayName;
            _toolbarToolTip = toolbarToolTip;
        }

        public CommandId Id { get; }

        public JobCommandId JobCommandId { get; }

        public bool IsCheckable { get; }

        public string IconSource { get; }

        // The default behavior of enabling always minimizes the surface
        // area for a naive inheriter to mistakenly disable the command.
        public override bool CanExecute(object parameter) => true;

        public string GetName() => _name;

        /// <summary>
        /// Only null falls back to the menu name; an empty display name is kept as it is. Likewise,
        /// a null tooltip becomes an empty string.
        /// </summary>
        public virtual string GetToolbarDisplayName() => _toolbarDisplayName ?? GetName();

        public virtual string GetToolbarToolTip() => _toolbarToolTip ?? string.Empty;

        public virtual bool IsVisible() => true;

        public virtual bool GetChecked() => false;
    }
}
