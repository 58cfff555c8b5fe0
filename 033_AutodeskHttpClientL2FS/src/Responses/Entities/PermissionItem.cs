/*
 * Turns a deserialized permission entry into a public one. It copies the id and type and maps each
 * explicit permission into the public PermissionType enum. The mapped list is filled eagerly and
 * exposed read-only, so an unknown permission fails at construction rather than when the
 * collection is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Autodesk.Extensions;
using System.Linq;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public sealed class PermissionItem
    {
        internal PermissionItem( JsonDeserialization.Responses.Entities.PermissionItem src )
        {
            Check.IsNotNull( src, nameof( src ) );
            this.Id   = src.Id;
            this.EntityType = src.Type;
            // Select is lazy; the AddRange below is what runs ToPermissionType on each entry,
            // keeping source order and duplicates. A null src.Explicit makes Select throw
            // ArgumentNullException.
            var explicitPermissionsEnumerable   = src.Explicit.Select(i => ToPermissionType(i));
            var explicitPermissionsCollection = new List<PermissionType>();

            explicitPermissionsCollection.AddRange(explicitPermissionsEnumerable);

            // The wrapper shares the private list, but nothing else holds that list, so callers
            // see a collection they cannot change.
            this.ExplicitPermissions = new ReadOnlyCollection<PermissionType>(explicitPermissionsCollection);
        }

        #region Public API
        public string   Id          { get; }
        public string   EntityType { get; }
        public System.Collections.Generic.IReadOnlyCollection<PermissionType> ExplicitPermissions { get; }
        #endregion Public API

        #region Implementation
        /// <summary>
        /// Maps the five known values by name, so for example Write becomes the public Write. Any
        /// other value, such as an undefined number cast to the enum, throws
        /// InvalidOperationException with that value in its message.
        /// </summary>
        static PermissionType ToPermissionType(JsonDeserialization.Responses.Entities.PermissionType internalType)
        {
            return internalType switch
            {
                JsonDeserialization.Responses.Entities.PermissionType.Browse   => PermissionType
                                                                                          .Browse,
                JsonDeserialization.Responses.Entities.PermissionType.View     => PermissionType.View,
                JsonDeserialization.Responses.Entities.PermissionType.Read     => PermissionType.Read,
                JsonDeserialization.Responses.Entities.PermissionType.Write    => PermissionType
                                                                                          .Write,
                JsonDeserialization.Responses.Entities.PermissionType.Delete   => PermissionType
                                                                                          .Delete,
                _ => throw new InvalidOperationException($"Unexpected permission type encountered. Type={internalType}")
            };
        }
        #endregion Implementation
    }
}
