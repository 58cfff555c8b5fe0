/*
 * Adds to the partial WorkspaceScanner a nested enum that names three choices for a placeholder:
 * keep it, create or replace it, or delete it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Autodesk.Common.IO;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;

namespace Melvitia.Core;

internal partial class WorkspaceScanner : IVirtualFileSystemComparer
{
    /// <summary>
    /// No values are set explicitly, so they are numbered in declaration order from 0 to 2.
    /// </summary>
    internal enum PlaceholderOperation
    {
        /// <summary>
        /// Keep is 0, so it is the value of default(PlaceholderOperation) and of any unassigned
        /// field of this type.
        /// </summary>
        Keep,
        CreateOrReplace,
        Delete,
    }
}
