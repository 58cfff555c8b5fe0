/*
 * Holds a set of server-start values: command line, operation, directory, parameters, show mode
 * and wait value. The internal constructor loads each one from the proxy's IPC runtime values, and
 * the public constructor leaves them unset.
 */
using System;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Client
{
    public class ServerStart
    {

        internal ServerStart(NativeProxy proxy)
        {
            // The second arguments are the fallbacks passed to IpcGetRuntimeValue: null for the
            // strings, SW_HIDE for Show and 0 for Wait.
            CommandLine = proxy.IpcServer.IpcGetRuntimeValue<string>(IpcServer.IPC_ID.IPCID_ServerStartCommandLine, null);
            Operation = proxy.IpcServer.IpcGetRuntimeValue<string>(IpcServer.IPC_ID.IPCID_ServerStartOperation, null);
            Directory = proxy.IpcServer.IpcGetRuntimeValue<string>(IpcServer.IPC_ID.IPCID_ServerStartDirectory, null);
            Parameters = proxy.IpcServer.IpcGetRuntimeValue<string>(IpcServer.IPC_ID.IPCID_ServerStartParameters, null);
            Show = proxy.IpcServer.IpcGetRuntimeValue<SW>(IpcServer.IPC_ID.IPCID_ServerStartShowCommand, SW.SW_HIDE);
            Wait = proxy.IpcServer.IpcGetRuntimeValue<Int32>(IpcServer.IPC_ID.IPCID_ServerStartWait, 0);
        }

        public ServerStart()
        {
        }

        public virtual string CommandLine { get; set; }

        public virtual string Operation { get; set; }

        public virtual string Directory { get; set; }

        public virtual string Parameters { get; set; }

        public virtual SW Show { get; set; }

        public virtual int Wait { get; set; }

        /// <summary>
        /// Returns CommandLine alone, which is null on an instance built with the public
        /// constructor until it is set.
        /// </summary>
        public override string ToString()
        {
            return CommandLine;
        }
    }
}
