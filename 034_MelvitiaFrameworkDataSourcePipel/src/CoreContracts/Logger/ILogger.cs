using System.AddIn.Contract;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger
{
    /// <summary>
    /// Logger exposed by the Core app to the Add-In.
    /// </summary>
    [AddInContract]
    public interface ILogger : IContract
    {
        /// <summary>
        /// Writes a log entry.
        /// </summary>
        /// <param name="logType">Severity of the entry.</param>
        /// <param name="tags">Tags attached to the entry.</param>
        /// <param name="customProperties">Custom properties attached to the entry.</param>
        /// <param name="messageTemplate">Template of the message.</param>
        /// <param name="propertyValues">Values for the message template.</param>
        void Log(LogType logType, Identifier[] tags, KeyValuePair[] customProperties, string messageTemplate, Identifier[] propertyValues);
    }
}
