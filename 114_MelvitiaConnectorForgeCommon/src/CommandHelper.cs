namespace Melvitia.Connector.Forge.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands;
    using Autodesk.Extensions;

    /// <summary>
    /// This Command Helper is used to add commands from DLL to the existing set of commands.
    /// This saves a connector writer a couple of lines of code and avoid few errors!
    /// </summary>
    /// <seealso cref="Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands.ExtensibleCommandEngine" />
    ///
    /// <example>
    /// Writing a single line code to get new commands without compiling the source is as simple as following!
    /// 
    /// <code><![CDATA[
    /// CommandHelper _commandHelper = new CommandHelper();
    /// _commandHelper.GetCommands(context, commands);
    /// ]]></code>
    /// </example>
    public class CommandHelper : ExtensibleCommandEngine
    {
        /// <summary>
        /// The base engine loads commands from the executing assembly, which is this library rather
        /// than the calling connector.
        /// </summary>
        public CommandHelper() : base(Assembly.GetExecutingAssembly())
        {
        }

        /// <summary>
        /// Returns a new array; currentCommands is not modified. The extra commands go before the
        /// first command that begins a group, or at the end if none does.
        /// </summary>
        public override Command[] GetCommands(CommandContext context, IEnumerable<Command> currentCommands)
        {
            IEnumerable<Command> emptyCommands = new Command[0];
            // Passing an empty list makes the base return only the new commands, so they can be
            // placed here instead of where the base would put them.
            var newCommands = base.GetCommands(context, emptyCommands);

            List<Command> commandList = currentCommands.ToList();

            // Example: with five current commands and the first group start at index 3, the new
            // ones take indexes 3 onward and the group start moves after them.
            var insertIndex = commandList.FindIndex(c => c.IsBeginningOfGroup);
            insertIndex = insertIndex == -1 ? commandList.Count : insertIndex;

            commandList.InsertRange(insertIndex, newCommands);

            return commandList.ToArray();
        }
    }
}
