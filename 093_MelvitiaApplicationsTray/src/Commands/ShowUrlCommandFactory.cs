using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ShowUrlCommandFactory"/> class.
    /// </summary>
    /// <param name="process">
    /// An implementation of a <see cref="IProcessMethods"/> that provides access to operating system processes.
    /// </param>
    /// <param name="analytics">
    /// An implementation of <see cref="IAnalytics"/> that 
    /// provides the means to log analytics data for the execution of the Open
    /// URL command.
    /// </param>
    class ShowUrlCommandFactory : IShowUrlCommandFactory
    {
        private readonly Func<string, ICommand> _createFunc;

        public ShowUrlCommandFactory(IProcessMethods process, IAnalytics analytics)
        {
            Check.IsNotNull(process, nameof(process));
            Check.IsNotNull(analytics, nameof(analytics));

            // Each Create call builds a new ShowUrlCommand with the same process and analytics
            // instances.
            this._createFunc =
                url => new ShowUrlCommand(process, url, analytics);
        }

        public ICommand Create(string url)
        {
            return this._createFunc(url);
        }
    }
}
