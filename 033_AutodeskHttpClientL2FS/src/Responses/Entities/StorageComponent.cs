/*
 * Wraps a deserialized storage properties entry after checking that the source is not null. It
 * keeps the entry's id and turns its system name into a StorageSystem value.
 */
using System;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public sealed class StorageComponent
    {
        #region Public API
        internal StorageComponent( StoragePropertiesComponent src )
        {
            Check.IsNotNull( src, nameof( src ) );

            this.Id   = src.Id;
            // A missing or unrecognised system name becomes StorageSystem.NONE instead of
            // throwing.
            this.StorageType   = Enum<StorageSystem>.TryParse( src.System, out var s ) ? s : StorageSystem.NONE;
        }

        public string Id { get; }
        public StorageSystem StorageType { get; }
        #endregion Public API
    }
}
