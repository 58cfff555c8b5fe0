using System;
using System.Collections.Generic;
using System.Linq;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The reponse object contract for the GetReferencedItems method in the IArtifactReferenceEngine Interface. .
    /// </summary>
    [Serializable]
    public struct GetReferenceResponse
    {
        /// <summary>
        /// Constructor for GetReferenceResponse.
        /// </summary>
        public GetReferenceResponse(ItemContract[] items, Reference[] references, MissingReference[] missingReferences, GetReferenceError[] referenceErrors, ItemContract[] itemsAlreadyInTargetWorkspace)
            : this()
        {
            this.Items = items;
            this.References = references;
            this.MissingReferences = missingReferences;
            // Only ReferenceErrors is normalised to an empty array, and the other arrays are
            // stored exactly as given.
            this.ReferenceErrors = referenceErrors ?? Array.Empty<GetReferenceError>();
            this.ItemsAlreadyInTargetWorkspace = itemsAlreadyInTargetWorkspace;
        }

        /// <summary>
        /// Contracts for the dependent artifacts seen by the reference engine plugin.
        /// </summary>
        public ItemContract[] Items { get; set; }

        /// <summary>
        /// The references found by the reference engine that belong to the items passed in to the GetReferencedItems method.
        /// These references connect the passed-in items to the objects in the Items field.
        /// </summary>
        public Reference[] References { get; set; }

        /// <summary>
        /// The missing references found by the reference engine that do not actually connect to dependent items.
        /// </summary>
        public MissingReference[] MissingReferences { get; set; }

        /// <summary>
        /// The errors returned by the reference engine, if any.
        /// </summary>
        public GetReferenceError[] ReferenceErrors { get; set; }

        /// <summary>
        /// The items referenced in the Items array that are already present at the target workspace.
        /// </summary>
        public ItemContract[] ItemsAlreadyInTargetWorkspace { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GetReferenceResponse))
            {
                return false;
            }

            GetReferenceResponse item = (GetReferenceResponse)obj;
            // MissingReferences and ItemsAlreadyInTargetWorkspace take no part in equality, and
            // a null array is equal only to another null array.
            return ArrayEquals(this.Items, item.Items) && ArrayEquals(this.References, item.References) &&
                ArrayEquals(this.ReferenceErrors, item.ReferenceErrors);
        }

        private static bool ArrayEquals<T>(T[] first, T[] second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }

            return first.SequenceEqual(second);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetReferenceResponse}.Equals(GetReferenceResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(GetReferenceResponse item1, GetReferenceResponse item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetReferenceResponse}.Equals(GetReferenceResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(GetReferenceResponse item1, GetReferenceResponse item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                if (this.Items != null)
                {
                    foreach (ItemContract element in this.Items)
                    {
                        hash = (hash * 31) + EqualityComparer<ItemContract>.Default.GetHashCode(element);
                    }
                }

                return hash;
            }
        }
    }
}
