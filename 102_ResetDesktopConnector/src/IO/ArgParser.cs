/*
 * Turns command-line arguments into an Args record of three switches. Every argument must start
 * with a dash, its dashes are trimmed into a set of keys, and each known key is removed from that
 * set. Anything left over, like any argument without a dash, raises UnexpectedFlagException whose
 * message points the user at -h.
 */
using System.Collections.Generic;
using System.Linq;
using ResetDesktopConnector.Exceptions;
using ResetDesktopConnector.Properties;

namespace ResetDesktopConnector.IO
{
	///   usage: -p Promptless; execute without prompts
	///          -h help;       display help
	///          -e execute for all users; requires that the Reset Desktop Connector
	///                                    is executed as Administrator
	internal sealed class ArgParser : IArgParser
	{
		// Switches and their description follows
		private const string PromptlessKey = "p";
		private const string HelpKey = "h";
		private const string ExecuteForAllUsersKey = "e";

		public ArgParser()
		{
		}

		public Args ParseArgs(string[] args)
		{
			var commandLineParameterValues = GetCommandLineParameters(args);

			// Remove returns true only when the key was present, and removing the known keys here
			// leaves only unrecognized ones for the check below; keys are case-sensitive, so -P is
			// not -p.
			bool promptless = commandLineParameterValues.Remove(PromptlessKey);
			bool help = commandLineParameterValues.Remove(HelpKey);
			bool executeForAllUsers = commandLineParameterValues.Remove(ExecuteForAllUsersKey);

			// Example: -p -x gives {p, x}, removal leaves {x}, and parsing fails; no arguments at
			// all yields three false values.
			if (commandLineParameterValues.Any())
			{
				throw new UnexpectedFlagException(
					message: string.Format(Resources.UnexpectedFlag, $"-{HelpKey}"));
			}

			return new Args(promptless, help, executeForAllUsers);
		}

		private static ISet<string> GetCommandLineParameters(string[] args)
		{
			var commandLineParameters = new HashSet<string>();
			for (int i = 0; i < args.Length; ++i)
			{
				string parameterName = args[i];
				if (parameterName.StartsWith("-"))
				{
					// Trim leading dashes, and add to list
					string cleanKeyName = parameterName.TrimStart('-');
					commandLineParameters.Add(cleanKeyName);
				}
				else
				{
					throw new UnexpectedFlagException(
						message: string.Format(Resources.UnexpectedFlag, $"-{HelpKey}"));
				}
			}

			return commandLineParameters;
		}
	}

	internal sealed class Args
	{
		public bool Promptless { get; }

		public bool Help { get; }

		public bool ExecuteForAllUsers { get; }

		public Args(bool promptless, bool help, bool executeForAllUsers)
		{
			Promptless = promptless;
			Help = help;
			ExecuteForAllUsers = executeForAllUsers;
		}
	}
}
