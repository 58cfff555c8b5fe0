using System;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters
{
    /// <summary>
    /// Presenter oriented contextual menu interface used as data context for launch prompt actions.
    /// </summary>
    public interface IJobContextMenuPresenter
    {
        /// <summary>
        /// The command this presenter launches.
        /// </summary>
        JobCommandId JobCommandId { get; }
        /// <summary>
        /// Builds the prompt UI. Its result is passed on to PostExecutionAction.
        /// </summary>
        Func<object, object> DisplayUiFunction { get; }
        Action<object> PostExecutionAction { get; }
        /// <summary>
        /// Decides whether the menu item is shown.
        /// </summary>
        Func<bool> VisibilityModifier { get; }
    }
}
