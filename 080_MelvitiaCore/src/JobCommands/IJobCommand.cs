using System.Threading.Tasks;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Commands are actions defined by the MelviTia client to facilitate the actions
    /// of the user interface.
    /// Commands do not need to have side effects on the data driver. The purpose is to expose
    /// functionality for users to take actions.
    /// </summary>
    public interface IJobCommand
    {
        /// <summary>
        /// The ID of the command which is used to tether it with the UI.
        /// </summary>
        JobCommandId Id { get; }

        /// <summary>
        /// Boolean value indicating if the command has any UI in it or not.
        /// This is used for telemetry. 
        /// If true, the user will perceive the command execute but will not see any interface. This command may have an indeterminate execution time, which means the command will move to arresting mode if it takes longer than 5 seconds to execute.
        /// If false, the UI presenter will arrest the UI while the command is executing.
        /// </summary>
        bool ExecutesSilently { get; }

        /// <summary>
        /// Title text for the command as it appears in the user interface.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Execute the command.
        /// Commands received the UI parameter as an input and return the UI result parameter.
        /// </summary>
        Task<object> ExecuteAsync(object uiResultParameter);

        /// <summary>
        /// Provide an object which helps the UI know what JobCommandDisplay to use for the command.
        /// See JobCommandDisplayConverter for more information.
        /// </summary>
        object DisplayUiParameter { get; }

        /// <summary>
        /// Determines if the menu item should be available in the UI when context menus are displayed
        /// </summary>
        /// <returns>True if the menu item or button should be visible, false otherwise</returns>
        bool IsVisible();
    }
}
