/*
 * Runs file system operations by launching cmd.exe with a command line built from the given paths,
 * instead of calling file APIs in this process. Each operation has a blocking form and an
 * awaitable form that share one command builder. RunCmd and RunCmdAsync prefix the command with
 * /C, start cmd.exe with no window and redirected output, and turn a nonzero exit code into
 * ExpectedException. The blocking form waits up to TimeoutInMs after output ends, while the
 * awaitable form completes only when the process raises Exited. Paths are wrapped in double
 * quotes, and only text appended to a file is caret-escaped.
 */
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Diag = System.Diagnostics;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// For an explanation of why we operate out-of-process,
    /// see VIM-5988.
    /// </summary>
    public class FileSystemOutOfProcess : IFileSystemOutOfProcess
    {
        /// <summary>
        /// Every command runs in this shell, and /C makes it exit when the command ends, so the
        /// process exit code is the command's result.
        /// </summary>
        private const string _cmdExe = "cmd.exe";
        private const string _cmdTerminateOnCompletion = "/C";
        /// <summary>
        /// Passed to xcopy so an existing destination is overwritten without a prompt.
        /// </summary>
        private const string _xcopyOverwrite = "/Y";
        private const string _xcopyDestinationIsFolder = "/I";
        /// <summary>
        /// Default wait in milliseconds, used only by the blocking path and counted after both
        /// output streams have been read to the end.
        /// </summary>
        private const int TimeoutInMsDefault = 500;
        /// <summary>
        /// Characters that cmd treats as operators or expansion markers; EscapeForCmd puts a caret
        /// before each of them in echoed text.
        /// </summary>
        private const string _cmdSpecialCharacters = "^&|<>()%!\"";

        private int TimeoutInMs { get; set; } = TimeoutInMsDefault;

        /// <summary>
        /// Snapshot of one finished cmd.exe run, kept so that a failure can report the command line
        /// and the standard error text.
        /// </summary>
        private sealed class ProcessRunResult
        {
            public ProcessRunResult(
                string fileName,
                string arguments,
                bool exited,
                string standardOutput,
                string standardError,
                int exitCode)
            {
                FileName = fileName;
                Arguments = arguments;
                Exited = exited;
                StandardOutput = standardOutput;
                StandardError = standardError;
                ExitCode = exitCode;
            }

            public string FileName { get; }
            public string Arguments { get; }
            public bool Exited { get; }
            public string StandardOutput { get; }
            public string StandardError { get; }
            public int ExitCode { get; }

            public bool HasStandardError
            {
                get
                {
                    return !string.IsNullOrWhiteSpace(StandardError);
                }
            }

            public bool Success
            {
                get
                {
                    return ExitCode == 0;
                }
            }

            /// <summary>
            /// The exit code alone decides success, so a zero exit with text on standard error
            /// still passes. On failure, the message is the standard error text when it is not
            /// blank; otherwise the message quotes the command line.
            /// </summary>
            public void ValidateAndThrow()
            {
                if (Success) return;

                if (HasStandardError)
                    throw new ExpectedException(StandardError);

                throw new ExpectedException($"An unknown error occurred running \"{FileName} {Arguments}\"");
            }
        }

        public void DeleteDirectory(FolderPath path)
        {
            RunCmd(
                RemoveDirectoryCmd(path));
        }

        public Task DeleteDirectoryAsync(FolderPath path)
        {
            return RunCmdAsync(
                RemoveDirectoryCmd(path));
        }

        public void DeleteFile(FilePath path)
        {
            RunCmd(
                DeleteFileCmd(path));
        }

        public Task DeleteFileAsync(FilePath path)
        {
            return RunCmdAsync(
                DeleteFileCmd(path));
        }

        public void CreateDirectory(FolderPath path)
        {
            RunCmd(
                CreateDirectoryCmd(path));
        }

        public Task CreateDirectoryAsync(FolderPath path)
        {
            return RunCmdAsync(
                CreateDirectoryCmd(path));
        }

        public void RenameFileOrDirectory(FileSystemPath sourcePath, FileSystemName destinationName)
        {
            RunCmd(
                RenameCmd(sourcePath, destinationName));
        }

        public Task RenameFileOrDirectoryAsync(FileSystemPath sourcePath, FileSystemName destinationName)
        {
            return RunCmdAsync(
                RenameCmd(sourcePath, destinationName));
        }

        public void MoveFileOrDirectory(FileSystemPath sourcePath, FileSystemPath destinationPath)
        {
            RunCmd(
                MoveCmd(sourcePath, destinationPath));
        }

        public Task MoveFileOrDirectoryAsync(FileSystemPath sourcePath, FileSystemPath destinationPath)
        {
            return RunCmdAsync(
                MoveCmd(sourcePath, destinationPath));
        }

        public void CopyDirectory(FolderPath sourcePath, FolderPath destinationPath)
        {
            RunCmd(
                XCopySourceToDestinationFolderCmd(sourcePath, destinationPath));
        }

        public Task CopyDirectoryAsync(FolderPath sourcePath, FolderPath destinationPath)
        {
            return RunCmdAsync(
                XCopySourceToDestinationFolderCmd(sourcePath, destinationPath));
        }

        public void AppendTextToFile(FilePath path, string text)
        {
            RunCmd(
                EchoTextToFileCmd(path, text));
        }

        public Task AppendTextToFileAsync(FilePath path, string text)
        {
            return RunCmdAsync(
                EchoTextToFileCmd(path, text));
        }

        public void CopyFileToFolder(FilePath sourceFilePath, FolderPath destinationFolderPath)
        {
            RunCmd(
                XCopySourceToDestinationFolderOverwriteCmd(sourceFilePath, destinationFolderPath));
        }

        public Task CopyFileToFolderAsync(FilePath sourceFilePath, FolderPath destinationFolderPath)
        {
            return RunCmdAsync(
                XCopySourceToDestinationFolderOverwriteCmd(sourceFilePath, destinationFolderPath));
        }

        public void CopyFile(FilePath sourceFilePath, FilePath destinationFilePath)
        {
            RunCmd(
                XCopyFileOverwriteCmd(sourceFilePath, destinationFilePath));
        }

        public Task CopyFileAsync(FilePath sourceFilePath, FilePath destinationFilePath)
        {
            return RunCmdAsync(
                XCopyFileOverwriteCmd(sourceFilePath, destinationFilePath));
        }

        private static string RemoveDirectoryCmd(FolderPath path)
        {
            // rd /s /q removes the folder and everything under it without asking for confirmation.
            return $"rd /s /q \"{((FileSystemPath)path).Value}\"";
        }

        private static string DeleteFileCmd(FilePath path)
        {
            return $"del \"{((FileSystemPath)path).Value}\"";
        }

        private static string CreateDirectoryCmd(FolderPath path)
        {
            return $"mkdir \"{((FileSystemPath)path).Value}\"";
        }

        private static string RenameCmd(FileSystemPath sourcePath, FileSystemName destinationName)
        {
            // rename takes a bare new name rather than a path, so the item stays in its current
            // folder.
            return $"rename \"{sourcePath.Value}\" \"{((RelativePath)destinationName).Value}\"";
        }

        private static string MoveCmd(FileSystemPath sourcePath, FileSystemPath destinationPath)
        {
            // /Y lets move replace an existing destination without a prompt.
            return $"move /Y \"{sourcePath.Value}\" \"{destinationPath.Value}\"";
        }

        /// <summary>
        /// Example: source C:\a and destination C:\b give xcopy "C:\a" "C:\b" /e /I.
        /// </summary>
        private static string XCopySourceToDestinationFolderCmd(FileSystemPath sourcePath, FolderPath destinationFolderPath)
        {
            return string.Join(
                " ",
                XCopySourceToDestination(sourcePath, destinationFolderPath),
                // preserves empty subfolders, a destination folder requirement
                // for the next operation
                "/e",
                // indicates that the destination is a folder
                _xcopyDestinationIsFolder);
        }

        /// <summary>
        /// A file copied into a folder keeps its name, and /Y overwrites a file of that name
        /// already there.
        /// </summary>
        private static string XCopySourceToDestinationFolderOverwriteCmd(FileSystemPath sourcePath, FolderPath destinationFolderPath)
        {
            return string.Join(
                " ",
                XCopySourceToDestination(sourcePath, destinationFolderPath),
                _xcopyOverwrite);
        }

        private static string XCopyFileOverwriteCmd(FilePath sourceFilePath, FilePath destinationFilePath)
        {
            return string.Join(
                " ",
                XCopyFileCmd(sourceFilePath, destinationFilePath),
                _xcopyOverwrite);
        }

        /// <remarks>
        /// "If you want to copy a file to the destination with no prompts, you may use the
        /// following command. In this example, the first "f" after "I" is for "File" to
        /// tell XCOPY that the source and destination parameters does not contain a wildcard.
        /// The 2nd "f" is used to answer YES to the prompt which asks whether you want to
        /// overwrite an existing file."  -from duct tape site.
        /// </remarks>
        private static string XCopyFileCmd(FilePath sourceFilePath, FilePath destinationFilePath)
        {
            // xcopy asks whether a destination that does not exist is a file or a directory;
            // piping F answers file, so the copy lands at the exact destination path. Example:
            // echo F|xcopy "a.txt" "b.txt" /Y.
            return "echo F|" + XCopySourceToDestination(sourceFilePath, destinationFilePath);
        }

        private static string XCopySourceToDestination(FileSystemPath sourcePath, FileSystemPath destinationPath)
        {
            return $"xcopy \"{sourcePath.Value}\" \"{destinationPath.Value}\"";
        }

        private static string EchoTextToFileCmd(FilePath path, string text)
        {
            // >> appends to the file and creates it if absent, and echo ends the text with a line
            // break. Example: the text a&b becomes echo a^&b>> "C:\f.txt".
            return $"echo {EscapeForCmd(text)}>> \"{((FileSystemPath)path).Value}\"";
        }

        private static string EscapeForCmd(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // A capacity of twice the length covers the worst case, where every character needs a
            // caret.
            var builder = new StringBuilder(text.Length * 2);
            foreach (var c in text)
            {
                // Example: 50% becomes 50^% and (x) becomes ^(x^); all other characters pass
                // through unchanged.
                if (_cmdSpecialCharacters.IndexOf(c) >= 0)
                    builder.Append('^');
                builder.Append(c);
            }

            return builder.ToString();
        }

        private static async Task RunCmdAsync(string cmd)
        {
            // No timeout is passed, so the task lasts as long as the child runs, and validation
            // happens after the child exits.
            var processArgs = RunCmdArguments(cmd);
            var runResult = await RunProcessAsync(_cmdExe, processArgs);
            runResult.ValidateAndThrow();
        }

        private void RunCmd(string cmd)
        {
            var processArgs = RunCmdArguments(cmd);
            // Blocks the calling thread until both output streams close, then for up to
            // TimeoutInMs while waiting for exit.
            var runResult = RunProcess(_cmdExe, processArgs, TimeoutInMs);
            runResult.ValidateAndThrow();
        }

        private static string RunCmdArguments(string cmd)
        {
            // Example: rd /s /q "C:\x" becomes /C rd /s /q "C:\x", the argument string given to
            // cmd.exe.
            return string.Join(" ", _cmdTerminateOnCompletion, cmd);
        }

        /// <summary>
        /// UseShellExecute must be false for standard output and standard error to be redirected,
        /// and CreateNoWindow keeps a console window from appearing.
        /// </summary>
        private static Diag.Process SetupProcessWithoutWindow(string fileName, string arguments)
        {
            return new Diag.Process
            {
                StartInfo =
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = fileName,
                    Arguments = arguments,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                }
            };
        }

        private static ProcessRunResult RunProcess(string fileName, string arguments, int timeoutInMs)
        {
            using (var process = SetupProcessWithoutWindow(fileName, arguments))
            {
                process.Start();

                // Both streams are read to the end before waiting, so the child cannot stall on a
                // full output pipe; standard error is read alongside standard output.
                var standardErrorTask = process.StandardError.ReadToEndAsync();
                // Each ReadToEnd finishes only when the child closes its end of the pipe, usually
                // at exit, so the timeout below covers only the time after output ends.
                var standardOutput = process.StandardOutput.ReadToEnd();
                var standardError = standardErrorTask.Result;
                var exited = process.WaitForExit(timeoutInMs);

                // Exited is recorded here, but ValidateAndThrow decides only from the exit code
                // and standard error.
                return new ProcessRunResult(fileName, arguments, exited, standardOutput, standardError, process.ExitCode);
            }
        }

        /// <summary>
        /// Completes when the process exits; the handler collects the output read while it ran, then disposes
        /// the process it owns. No timeout applies here.
        /// </summary>
        private static Task<ProcessRunResult> RunProcessAsync(string fileName, string arguments)
        {
            var process = SetupProcessWithoutWindow(fileName, arguments);
            Task<string> standardOutputTask = null;
            Task<string> standardErrorTask = null;

            // RunContinuationsAsynchronously keeps code awaiting the task from running inline
            // inside the Exited handler, so the handler goes on to dispose the process without
            // waiting on the awaiter.
            var tcs = new TaskCompletionSource<ProcessRunResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            process.Exited += (sender, eventArgs) =>
            {
                // Blocks the event thread until both streams are drained. Both tasks are already
                // assigned here, because events are enabled only after the tasks are created.
                var standardOutput = standardOutputTask.Result;
                var standardError = standardErrorTask.Result;

                var result = new ProcessRunResult(fileName, arguments, true, standardOutput, standardError, process.ExitCode);
                tcs.SetResult(result);
                // The caller receives only the task and never the process, so the handler disposes
                // the process.
                process.Dispose();
            };

            process.Start();
            standardOutputTask = process.StandardOutput.ReadToEndAsync();
            standardErrorTask = process.StandardError.ReadToEndAsync();
            // Set last, after both read tasks exist, so the Exited handler cannot run while they
            // are still null.
            process.EnableRaisingEvents = true;

            return tcs.Task;
        }
    }
}
