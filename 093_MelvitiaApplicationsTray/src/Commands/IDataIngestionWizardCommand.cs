/*
 * Exposes one parameterless event for the data ingestion wizard command, raised as the command
 * starts executing.
 */
using System;

namespace Melvitia.Applications.Tray.Commands
{
    internal interface IDataIngestionWizardCommand
    {
        event Action CommandExecuting;
    }
}
