/*
 * Tracks drive types known to lack entitlement; any type that was never added counts as entitled.
 */
using System;
using System.Collections.Generic;


namespace Melvitia.Core.Drive
{
    internal sealed class EntitledDriveTypes : IEntitledDriveTypes
    {
        #region Internal functions
        /// <summary>
        /// Types compare ignoring case, so adding a type already present, in any casing, leaves the
        /// set unchanged.
        /// </summary>
        public void AddToNotEntitledList(string driveType)
        {
            lock (_lock)
            {
                _notEntitled.Add(driveType);
            }
        }

        public bool HasEntitlement(string driveType)
        {
            lock (_lock)
            {
                return !_notEntitled.Contains(driveType);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _notEntitled.Clear();
            }
        }
        #endregion Internal functions


        #region Private definitions
        /// <summary>
        /// Every access to the set takes this lock, so adds, checks and clears from different
        /// threads never overlap.
        /// </summary>
        private readonly object _lock = new object();
        private readonly HashSet<string> _notEntitled = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        #endregion Private definitions
    }
}
