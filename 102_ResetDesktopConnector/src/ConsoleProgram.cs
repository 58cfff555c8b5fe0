/*
 * Runs the console reset flow. It parses the arguments, refuses to go on while another copy of the
 * utility is running, and then opens help, resets without prompting, or takes the user through a
 * main prompt and a final confirmation before calling the reset logic. Every outcome becomes a
 * Result: expected exceptions show as a short red message, and any other exception is shown in
 * full. When verbose logging is on, the constructor links the reset logic's progress events to
 * console lines, and Dispose removes those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using ResetDesktopConnector.Exceptions;
using ResetDesktopConnector.IO;
using ResetDesktopConnector.Properties;
using ResetDesktopConnector.Reset;
using ResetDesktopConnector.Utils;

namespace ResetDesktopConnector
{
    internal sealed class ConsoleProgram : IConsoleProgram, IDisposable
    {
        private readonly IUserInput _userInput;
        private readonly IConsole _console;
        private readonly IArgParser _argParser;
        private readonly IHelpLauncher _helpLauncher;
        private readonly IResetLogic _resetLogic;
        private readonly IResetUtilityProcessUtils _resetUtilityProcess;
        private readonly IConsoleProgramOptions _options;

        /// <summary>
        /// Events are hooked at the end of construction, after every field is set, so the handlers
        /// can already use the console before RunAsync starts any reset.
        /// </summary>
        public ConsoleProgram(
            IConsole console,
            IUserInput consoleInput,
            IArgParser argParser,
            IHelpLauncher helpLauncher,
            IResetLogic resetLogic,
            IResetUtilityProcessUtils resetUtilityProcess,
            IConsoleProgramOptions options)
        {
            Check.IsNotNull(console, nameof(console));
            Check.IsNotNull(consoleInput, nameof(consoleInput));
            Check.IsNotNull(argParser, nameof(argParser));
            Check.IsNotNull(helpLauncher, nameof(helpLauncher));
            Check.IsNotNull(resetLogic, nameof(resetLogic));
            Check.IsNotNull(resetUtilityProcess, nameof(resetUtilityProcess));
            Check.IsNotNull(options, nameof(options));

            _userInput = consoleInput;
            _console = console;
            _argParser = argParser;
            _helpLauncher = helpLauncher;
            _resetLogic = resetLogic;
            _resetUtilityProcess = resetUtilityProcess;
            _options = options;

            SubscribeEvents();
        }

        public async Task<Result> RunAsync(string[] args)
        {
            return await RunResetUtilityAsync(args).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps the whole run to Success or Fail, where a false action result, an ExpectedException
        /// or any other exception each give Fail. The more specific ExpectedException clause has to
        /// stay above the general Exception clause.
        /// </summary>
        private async Task<Result> RunResetUtilityAsync(string[] args)
        {
            var result = Result.Success;
            try
            {
                if (!await DetermineAndExecuteActionAsync(args).ConfigureAwait(false))
                {
                    result = Result.Fail;
                }
            }
            catch (ExpectedException ee)
            {
                result = Result.Fail;
                WriteExpectedExceptionMessageToConsole(ee.Message, args);
            }
            catch (Exception e)
            {
                result = Result.Fail;
                WriteExceptionMessageToConsole(e, args);
            }

            return result;
        }

        /// <summary>
        /// Argument parsing and the running-instance check happen before any action, so even a help
        /// request fails while another copy is running. Help takes precedence over Promptless: with
        /// both flags set, only help is shown and no reset runs. With neither flag, the interactive
        /// prompts decide.
        /// </summary>
        private async Task<bool> DetermineAndExecuteActionAsync(string[] args)
        {
            var parsedArgs = _argParser.ParseArgs(args);

            _resetUtilityProcess.ThrowIfResetUtilityIsRunning();

            if (parsedArgs.Help)
            {
                return await ExecuteRequestedActionAsync(RequestedAction.OpenHelp).ConfigureAwait(false);
            }

            if (parsedArgs.Promptless)
            {
                return await ExecuteRequestedActionAsync(RequestedAction.Reset).ConfigureAwait(false);
            }

            return await GetAndExecuteUserRequestedActionAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Only the two reset actions print the finished message and wait at the Continue prompt;
        /// help or cancel returns the action result without either.
        /// </summary>
        private async Task<bool> GetAndExecuteUserRequestedActionAsync()
        {
            var userRequestedAction = await GetUserRequestedActionAsync().ConfigureAwait(false);

            var result = await ExecuteRequestedActionAsync(userRequestedAction).ConfigureAwait(false);

            if (userRequestedAction == RequestedAction.Reset ||
                userRequestedAction == RequestedAction.ResetAndReconnect)
            {
                if (result)
                {
                    WriteLineInColor("\n" + Resources.FinishedWithSuccess, ConsoleColor.Green);
                }
                else
                {
                    WriteLineInColor("\n" + Resources.FinishedWithFailure, ConsoleColor.Red);
                }

                PressToContinue();
            }

            return result;
        }

        /// <summary>
        /// Cancel, or any other value not listed, falls to default and returns true, so backing out
        /// of the prompts still counts as success.
        /// </summary>
        private async Task<bool> ExecuteRequestedActionAsync(RequestedAction userRequestedAction)
        {
            switch (userRequestedAction)
            {
                case RequestedAction.OpenHelp:
                    _helpLauncher.ShowHelp();
                    return true;
                case RequestedAction.Reset:
                    return await _resetLogic.RunLocalUserAsync(reconnect: false).ConfigureAwait(false);
                case RequestedAction.ResetAndReconnect:
                    return await _resetLogic.RunLocalUserAsync(reconnect: true)
                        .ConfigureAwait(false);
                default:
                    return true;
            }
        }

        private void PressToContinue()
        {
            WriteLine("");
            _userInput.PromptUserForAction(Prompt.Continue);
        }

        /// <summary>
        /// A reset choice goes ahead only when the final check answers Reset, and the original
        /// choice is then returned, so ResetAndReconnect keeps its reconnect flag. Any other answer
        /// to the final check turns the choice into Cancel.
        /// </summary>
        private async Task<RequestedAction> GetUserRequestedActionAsync()
        {
            var requestedAction = await GetMainPromptRequestedActionAsync().ConfigureAwait(false);

            if (requestedAction == RequestedAction.Reset || requestedAction == RequestedAction.ResetAndReconnect)
            {
                return GetFinalCheckRequestedAction() == RequestedAction.Reset ? requestedAction : RequestedAction.Cancel;
            }

            return requestedAction;
        }

        /// <summary>
        /// Help can be chosen again and again: each time it is shown, a blank line follows and the
        /// condensed main prompt is asked, until the answer is something other than help.
        /// </summary>
        private async Task<RequestedAction> GetMainPromptRequestedActionAsync()
        {
            var requestedAction = _userInput.PromptUserForAction(Prompt.Main);

            while (requestedAction == RequestedAction.OpenHelp)
            {
                await ExecuteRequestedActionAsync(requestedAction).ConfigureAwait(false);
                WriteLine("");
                requestedAction = _userInput.PromptUserForAction(Prompt.MainCondensed);
            }

            return requestedAction;
        }

        private RequestedAction GetFinalCheckRequestedAction()
        {
            WriteLineInColor("\n" + Resources.FinalWarning, ConsoleColor.Yellow);

            return _userInput.PromptUserForAction(Prompt.FinalCheck);
        }

        /// <summary>
        /// An empty argument list marks an interactive run, which pauses at the Continue prompt
        /// after the error; with any arguments, the message is printed and the run returns at once.
        /// </summary>
        private void WriteExpectedExceptionMessageToConsole(string message, string[] args)
        {
            WriteLineInColor("\n" + message, ConsoleColor.Red);

            if (!args.Any())
            {
                PressToContinue();
            }
        }

        private void WriteExceptionMessageToConsole(Exception e, string[] args)
        {
            // The exception is printed through its ToString text, which carries the type, message
            // and stack trace, and a generic error line follows it.
            WriteLineInColor($"\n{e}\n", ConsoleColor.Red);
            WriteLineInColor(Resources.UnexpectedError, ConsoleColor.Red);

            if (!args.Any())
            {
                PressToContinue();
            }
        }

        private void WriteLine(string message)
        {
            _console.WriteLine(message);
        }

        private void WriteLineInColor(string message, ConsoleColor color)
        {
            _console.WriteLineInColor(message, color);
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Handlers are added only when verbose logging is on, so without it the reset gives no
        /// per-key console output.
        /// </summary>
        private void SubscribeEvents()
        {
            if (_options.VerboseLogging)
            {
                _resetLogic.ExaminingRegistryKeys += OnExaminingRegistryKeys;
                _resetLogic.DeletingRegistryKey += OnDeletingRegistryKey;
                _resetLogic.SyncRootIdsDiscovered += OnSyncRootIdsDiscovered;
                _resetLogic.UnregistringSyncRoot += OnUnregisteringSyncRoot;
            }
        }

        /// <summary>
        /// Removes all four handlers whether or not they were added; for ordinary events, removing
        /// a delegate that was never added leaves the event unchanged.
        /// </summary>
        private void UnsubscribeEvents()
        {
            _resetLogic.ExaminingRegistryKeys -= OnExaminingRegistryKeys;
            _resetLogic.DeletingRegistryKey -= OnDeletingRegistryKey;
            _resetLogic.SyncRootIdsDiscovered -= OnSyncRootIdsDiscovered;
            _resetLogic.UnregistringSyncRoot -= OnUnregisteringSyncRoot;
        }

        private void OnUnregisteringSyncRoot(string id)
        {
            // Prints the full registry path of the sync root; for example, id X becomes
            // HKEY_LOCAL_MACHINE\...\SyncRootManager\X.
            WriteLine(string.Format(
                Resources.UnregisteringSyncRootId,
                $"{_syncRootManagerRegistryKey}\\{id}"));
        }

        private void OnSyncRootIdsDiscovered(IReadOnlyCollection<string> syncRootIds)
        {
            // An empty discovery prints nothing, not even the heading.
            if (syncRootIds.Count == 0)
            {
                return;
            }

            WriteLine(Resources.DiscoveredSyncRootIds);

            foreach (var id in syncRootIds)
            {
                WriteLine(id);
            }
        }

        private void OnExaminingRegistryKeys(string key, int numberOfSubKeys)
        {
            // The count fills placeholder {0} and the key fills {1} in the resource text.
            WriteLine(string.Format(
                Resources.ExamaningNumberOfSubkeysUnderKey,
                numberOfSubKeys,
                key));
        }

        private void OnDeletingRegistryKey(string key)
        {
            WriteLine(string.Format(
                Resources.DeletingRegistryKey,
                key));
        }

        private static readonly string _syncRootManagerRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SyncRootManager";
    }
}
