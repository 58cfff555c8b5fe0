/*
 * Holds the inputs a command runs with: the selected items, their container, a parent window
 * handle, the workspace root and behaviour flags. ProgressStyle starts as Normal, IsSave is fixed
 * at construction, and IsTreeviewRequest and RetrieveShellCommands start false and can be set
 * afterwards.
 */
using System;

namespace Melvitia.Server.Core.Providers
{
    internal class CoreCommandContext
    {
        public CoreCommandContext(CoreItem[] items, CoreItem container, IntPtr parentHwnd, string workspaceRoot, bool allowGuiCommands, bool isSave = false)
        {
            Items = items;
            Container = container;
            ParentHwnd = parentHwnd;
            WorkspaceRoot = workspaceRoot;
            AllowGuiCommands = allowGuiCommands;
            ProgressStyle = ProgressStyle.Normal;
            IsSave = isSave;
        }

        public CoreItem[] Items { get; set; }
        public CoreItem Container { get; set; }
        public IntPtr ParentHwnd { get; set; }
        public string WorkspaceRoot { get; set; }
        public bool AllowGuiCommands { get; set; }
        /// <summary>
        /// This property has no setter, so the value passed to the constructor is final.
        /// </summary>
        public bool IsSave { get; }
        public bool IsTreeviewRequest { get; set; }
        public bool RetrieveShellCommands { get; set; }
        public ProgressStyle ProgressStyle { get; set; }
    }
}
