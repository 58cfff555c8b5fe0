/*
 * Adapts an entry of the older tray menu to the rendered-command model. Every name, enabled,
 * checked and execute query is forwarded to the router using the stored legacy id. The name passed
 * in is used unless it is empty; in that case the router supplies the legacy item's text.
 */
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Commands
{
    internal class LegacyCommand : RenderedCommand
    {
        protected readonly string _legacyId;
        protected readonly ILegacyCommandRouter _legacyRouter;

        public LegacyCommand(
            CommandId id,
            string legacyId,
            string name,
            ILegacyCommandRouter legacyRouter,
            string iconSource = null,
            string toolbarDisplayName = null,
            string toolbarToolTip = null) : base(id, name, iconSource: iconSource, toolbarDisplayName: toolbarDisplayName, toolbarToolTip: toolbarToolTip)
        {
            _legacyId = legacyId;
            _legacyRouter = legacyRouter;
        }

        /// <summary>
        /// Passes an empty name so that GetName always asks the router. The sign-in and update
        /// commands rely on this to take their label from the legacy item.
        /// </summary>
        public LegacyCommand(CommandId id, string legacyId, ILegacyCommandRouter legacyRouter)
            : this(id, legacyId, string.Empty, legacyRouter)
        {
        }

        public override string GetName()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return Name;
            }

            // If the router finds no item, this returns an empty string, so the entry ends up with
            // no label.
            return _legacyRouter.GetName(_legacyId);
        }

        public override bool CanExecute(object parameter)
        {
            return _legacyRouter.CanExecute(_legacyId);
        }

        public override void Execute(object parameter)
        {
            _legacyRouter.Execute(_legacyId);
        }

        public override bool GetChecked()
        {
            return _legacyRouter.IsChecked(_legacyId);
        }
    }
}
