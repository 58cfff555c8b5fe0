using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Interfaces;
using ResetDesktopConnector.Properties;

namespace ResetDesktopConnector.IO
{
    /// <summary>
    /// Asks on the console and reads one line per answer, asking again until the answer is one
    /// of the prompt's keys. Closed input counts as Cancel.
    /// </summary>
    internal sealed class UserInput : IUserInput
    {
        private static readonly IReadOnlyDictionary<string, RequestedAction> MainKeys =
            new Dictionary<string, RequestedAction>(StringComparer.OrdinalIgnoreCase)
            {
                ["1"] = RequestedAction.OpenHelp,
                ["2"] = RequestedAction.Reset,
                ["3"] = RequestedAction.ResetAndReconnect,
                ["4"] = RequestedAction.Cancel
            };

        private static readonly IReadOnlyDictionary<string, RequestedAction> FinalCheckKeys =
            new Dictionary<string, RequestedAction>(StringComparer.OrdinalIgnoreCase)
            {
                ["y"] = RequestedAction.Reset,
                ["n"] = RequestedAction.Cancel
            };

        private readonly IConsole _console;

        public UserInput(IConsole console)
        {
            Check.IsNotNull(console, nameof(console));
            _console = console;
        }

        public RequestedAction PromptUserForAction(Prompt prompt)
        {
            switch (prompt)
            {
                case Prompt.Main:
                    return Ask(Resources.MainPrompt, Resources.EnterValidKeyMain, MainKeys);
                case Prompt.MainCondensed:
                    return Ask(Resources.EnterValidKeyMain, Resources.EnterValidKeyMain, MainKeys);
                case Prompt.FinalCheck:
                    return Ask(Resources.FinalPrompt, Resources.EnterValidKeyFinalCheck, FinalCheckKeys);
                default:
                    // Any answer, even none, continues; nothing further is requested.
                    _console.WriteLine(Resources.PressToContinue);
                    _console.ReadLine();
                    return RequestedAction.Cancel;
            }
        }

        private RequestedAction Ask(string prompt, string askAgain, IReadOnlyDictionary<string, RequestedAction> keys)
        {
            _console.WriteLine(prompt);
            while (true)
            {
                var answer = _console.ReadLine();
                if (answer is null)
                {
                    return RequestedAction.Cancel;
                }

                if (keys.TryGetValue(answer.Trim(), out var action))
                {
                    return action;
                }

                _console.WriteLine(askAgain);
            }
        }
    }
}
