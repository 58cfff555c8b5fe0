using System.AddIn.Contract;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices
{
    /// <summary>
    /// The various icons of notification balton that is displayed on the system tray
    /// </summary>
    public enum NotificationIcon
    {
        /// <summary>
        /// No icon
        /// </summary>
        None,
        /// <summary>
        /// Information tooltip
        /// </summary>
        Info,
        /// <summary>
        /// Warning tooltip
        /// </summary>
        Warning,
        /// <summary>
        /// Error tooltip
        /// </summary>
        Error
    }
    
    /// <summary>
    /// Contains all the services the Core app exposes to the Add-In.
    /// </summary>
    [AddInContract]
    public interface ICoreServices : IContract
    {
        /// <summary>
        /// Allows the AddIn to use the core Logger.
        /// Sets the Logger to use.
        /// </summary>
        ILogger Logger { set; get; }
        
        /// <summary>
        /// Shows a balloon Tooltip that is displayed on the system tray
        /// </summary>
        /// <param name="title">Title of the notification</param>
        /// <param name="message">Message to be displayed on the balloon tooltip</param>
        /// <param name="iconType">The type of icon to be displayed on the notification</param>
        void ShowBalloonNotification(string title, string message, NotificationIcon iconType);
    }
}
