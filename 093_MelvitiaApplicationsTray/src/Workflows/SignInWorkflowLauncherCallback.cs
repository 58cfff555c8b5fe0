using System;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    public class SignInWorkflowLauncherCallback : ISignInWorkflowLauncherCallback
    {
        /// <summary>Initializes a new instance of the <see cref="SignInWorkflowLauncherCallback" /> class.</summary>
        /// <param name="callack">The callack.</param>
        public SignInWorkflowLauncherCallback(Action<Task> callack)
        {
            // The callback is stored as given, without a null check.
            ProcessTask = callack;
        }

        /// <summary>Gets the process task.</summary>
        /// <value>The process task.</value>
        public Action<Task> ProcessTask { get; }
    }
}
