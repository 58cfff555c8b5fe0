using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Represents a single "node" of the manifest tree. Child classes are ManifestItem and Manifest itself.
    /// </summary>
    public abstract class ManifestNode
    {
        /// <summary>
        /// A dictionary of uncategorized attribute values. This is a working dictionary. Parse needs to be called for
        /// the fields to be extracted and added.
        /// </summary>
        protected readonly Dictionary<string, JToken> Fields;

        /// <summary>
        /// Gets the GUID of the manifest item.
        /// </summary>
        public string Guid { get; protected set; }

        /// <summary>
        /// Gets the progress of the job with this item's GUID.
        /// </summary>
        public int Progress { get; protected set; }

        /// <summary>
        /// Gets the status of the job with this item's GUID.
        /// </summary>
        public Status Status { get; protected set; }

        /// <summary>
        /// Gets the children of this node.
        /// </summary>
        public IList<ManifestItem> Children { get; private set; }

        /// <summary>
        /// Gets every declared child, including the grandkids.
        /// </summary>
        /// <returns>A list of children.</returns>
        public IList<ManifestItem> GetAllChildren()
        {
            // The result is depth-first pre-order: each item is followed at once by its own
            // descendants.
            List<ManifestItem> allChildren = new List<ManifestItem>();
            return CollectAllChildren(Children, allChildren);
        }

        /// <summary>
        /// Gets every declared child that has a matching declared role, 1-level deep, only.
        /// </summary>
        /// <param name="role">The role to match.</param>
        /// <returns>A list, maybe empty, of matching declared children.</returns>
        public IList<ManifestItem> GetChildrenByRole(string role)
        {
            List<ManifestItem> allChildren = new List<ManifestItem>();
            // Only direct children are checked, and the string comparison is case-sensitive, so
            // "3D" does not match "3d".
            foreach (ManifestItem manifestItem in this.Children) {
                if (manifestItem.Role == role) allChildren.Add(manifestItem);
            }
            return allChildren;
        }

        /// <summary>
        /// Gets every declared child that has a matching declared type, 1-level deep, only.
        /// </summary>
        /// <param name="type">The type to match.</param>
        /// <returns>A list, maybe empty, of matching declared children.</returns>
        public IList<ManifestItem> GetChildrenByType(ManifestItemType type)
        {
            List<ManifestItem> children = new List<ManifestItem>();
            foreach (ManifestItem manifestItem in this.Children) {
                if (manifestItem.Type == type) children.Add(manifestItem);
            }
            return children;
        }

        /// <summary>
        /// Gets every declared child that has a matching role.
        /// </summary>
        /// <param name="role">The role to match.</param>
        /// <returns>A list, maybe empty, of matching declared children.</returns>
        public IList<ManifestItem> GetAllChildrenByRole(string role)
        {
            List<ManifestItem> allChildren = new List<ManifestItem>();
            return CollectAllChildrenByRole(Children, allChildren, role);
        }

        /// <summary>
        /// Gets every declared child that has a matching role and type.
        /// </summary>
        /// <param name="role">The role to match.</param>
        /// <param name="type">The type of child to match.</param>
        /// <returns>A list, maybe empty, of matching declared children.</returns>
        internal IList<ManifestItem> GetAllChildrenByRoleAndType(ManifestRoles role, ManifestItemType type)
        {
            List<ManifestItem> allChildren = new List<ManifestItem>();
            return CollectAllChildrenByRoleAndType(Children, allChildren, role, type);
        }

        /// <summary>
        /// Gets every declared child that has a matching type.
        /// </summary>
        /// <param name="type">The type to match.</param>
        /// <returns>A list, maybe empty, of matching declared children.</returns>
        public IList<ManifestItem> GetAllChildrenByType(ManifestItemType type)
        {
            List<ManifestItem> allChildren = new List<ManifestItem>();
            return CollectAllChildrenByType(Children, allChildren, type);
        }

        /// <summary>
        /// A convenience method for finding an item with a particular GUID.
        /// </summary>
        /// <param name="guid">The GUID to locate.</param>
        /// <returns>The item with that GUID, or null.</returns>
        public ManifestItem GetItem(string guid)
        {
            // GetAllChildren searches the whole subtree, so this is linear in the total number of
            // descendants and returns the first pre-order match.
            Check.IsNotNull(guid, "guid");
            IList<ManifestItem> allItems = GetAllChildren();
            foreach (ManifestItem item in allItems) {
                if (item.Guid == guid) return item;
            }
            return null;
        }

        /// <summary>
        /// Retrieves the JToken for a given key.
        /// </summary>
        /// <param name="key">The key to look up.</param>
        /// <returns>The token for the key, or an empty string token if the key is not present.</returns>
        public JToken GetAttributeByKey(string key)
        {
            // A missing key yields an empty string token rather than null, so callers cannot tell
            // "absent" from "present but empty" by the result alone.
            if (Fields.ContainsKey(key))
                return Fields[key];

            return string.Empty;
        }

        /// <summary>
        /// Initializes common fields.
        /// </summary>
        protected ManifestNode()
        {
            // -1 means no progress field was seen; a parsed value lies between zero and
            // PROGRESS_MAX.
            Progress = -1;
            Children = new List<ManifestItem>();
            Fields = new Dictionary<string, JToken>();
        }

        /// <summary>
        /// Parses a JSON object, and retrieves the fields in the current node.
        /// </summary>
        /// <param name="jObject">The JSON object node.</param>
        protected void Parse(JObject jObject)
        {
            // Fields.Add throws on a duplicate key, so Parse can run only once per node; a second
            // call on the same node fails on the first key.
            Check.IsNotNull(jObject, "jObject");
            IEnumerable<JProperty> properties = jObject.Properties();
            foreach (JProperty jProp in properties) {
                Fields.Add(jProp.Name, jProp.Value);
            }
            // Every property is copied before ParseFields runs, so overrides see all keys, and
            // whatever they do not remove stays reachable through GetAttributeByKey.
            ParseFields();
        }

        /// <summary>
        /// Extracts values from Fields and removes them from it.
        /// </summary>
        protected virtual void ParseFields()
        {
            // GUID
            if (Fields.ContainsKey(Constants.GUID)) {
                Guid = Fields[Constants.GUID].Value<string>();
                Fields.Remove(Constants.GUID);
            }

            // PROGRESS
            if (Fields.ContainsKey(Constants.PROGRESS)) {
                // The progress text is either the PROGRESS_COMPLETE marker or a percentage such as
                // "45% complete", which yields 45 from the part before '%'. Text that is not
                // numeric there makes short.Parse throw.
                string progress = (string) Fields[Constants.PROGRESS];
                if (progress == Constants.PROGRESS_COMPLETE)
                    Progress = Constants.PROGRESS_MAX;
                else
                    Progress = short.Parse(progress.Split('%')[0]);
                Fields.Remove(Constants.PROGRESS);
            }

            // STATUS
            if (Fields.ContainsKey(Constants.STATUS)) {
                // The match ignores case, so "success" and "SUCCESS" both map to Status.SUCCESS;
                // an unknown value throws.
                Status = (Status) Enum.Parse(typeof(Status), Fields[Constants.STATUS].Value<string>(), true);
                Fields.Remove(Constants.STATUS);
            }

            // CHILDREN
            if (Fields.ContainsKey(Constants.CHILDREN)) {
                // A children value that is not an array is dropped without an error, but the key
                // is still removed.
                JArray children = Fields[Constants.CHILDREN] as JArray;
                if (children != null) {
                    foreach (JToken child in children) {
                        Children.Add(ParseChild(child));
                    }
                }
                Fields.Remove(Constants.CHILDREN);
            }
        }

        /// <summary>
        /// Parses a child node.
        /// </summary>
        /// <param name="child">The child node.</param>
        /// <returns>A parsed child node.</returns>
        private ManifestItem ParseChild(JToken child)
        {
            // If a child is not a JSON object, childNode is null and the indexer throws a
            // NullReferenceException.
            JObject childNode = child as JObject;
            JToken type = childNode[Constants.TYPE];
            // A child without a type is treated as a FOLDER.
            var itemType = type == null ? ManifestItemType.FOLDER : Autodesk.Extensions.Enum<ManifestItemType>.Parse(type.Value<string>());
            ManifestItem manifestItem;
            // The concrete class must be chosen before Parse runs, because ParseFields is virtual
            // and only ResourceManifestItem reads the URN, MIME type and size.
            if (itemType == ManifestItemType.RESOURCE) {
                manifestItem = new ResourceManifestItem();
            } else {
                manifestItem = new ManifestItem();
            }
            manifestItem.Parse(childNode);

            return manifestItem;
        }

        /// <summary>
        /// Recursively finds all children of a node and its children.
        /// </summary>
        /// <param name="rootChildren">The node whose children to collect.</param>
        /// <param name="allChildren">A list of child nodes to add to</param>
        /// <returns>A list of child nodes.</returns>
        private IList<ManifestItem> CollectAllChildren(IList<ManifestItem> rootChildren, IList<ManifestItem> allChildren)
        {
            // Children is always created in the constructor, so this guard only matters for lists
            // passed in from outside.
            if (rootChildren == null) return allChildren;

            foreach (ManifestItem child in rootChildren) {
                allChildren.Add(child);
                // The same list is passed down and returned, so the reassignment is harmless;
                // recursion depth equals the manifest's nesting depth.
                allChildren = CollectAllChildren(child.Children, allChildren);
            }
            return allChildren;
        }

        /// <summary>
        /// Recursively finds all children of a node and its children that have a role.
        /// </summary>
        /// <param name="rootChildren">The node whose children to collect.</param>
        /// <param name="allChildren">A list of child nodes to add children to.</param>
        /// <param name="role">The children's role to match.</param>
        /// <returns>A list of child nodes.</returns>
        private IList<ManifestItem> CollectAllChildrenByRole(IList<ManifestItem> rootChildren, IList<ManifestItem> allChildren, string role)
        {
            if (rootChildren == null) return allChildren;

            foreach (ManifestItem child in rootChildren) {
                if (child.Role == role)
                    allChildren.Add(child);
                // Descent continues under items whose role does not match, so matches nested below
                // non-matching folders are still found.
                allChildren = CollectAllChildrenByRole(child.Children, allChildren, role);
            }
            return allChildren;
        }

        /// <summary>
        /// Recursively finds all children of a node and its children - whose role and type match the input parameters.
        /// </summary>
        /// <param name="rootChildren">The node whose children to collect.</param>
        /// <param name="allChildren">A list of child nodes to add children to.</param>
        /// <param name="role">The children's role to match.</param>
        /// <param name="type">The children's type to match.</param>
        /// <returns>A list of child nodes.</returns>
        private IList<ManifestItem> CollectAllChildrenByRoleAndType(IList<ManifestItem> rootChildren,
                                                                    IList<ManifestItem> allChildren,
                                                                    ManifestRoles role,
                                                                    ManifestItemType type)
        {
            if (rootChildren == null) return allChildren;

            foreach (ManifestItem child in rootChildren) {
                ManifestRoles childRole;
                // Unlike the other collectors, a child whose role is missing, unknown or outside
                // the requested flags prunes its whole subtree. Matching items can therefore be
                // missed if they sit under such a parent.
                bool isRole = Enum<ManifestRoles>.TryParse(child.Role, out childRole);
                // The role argument may combine flags; VIEWABLE | ROLE_3D accepts children whose
                // role is "viewable" or "3d". HasFlag is true for a zero childRole, so any role
                // that parses to zero always passes.
                if (isRole && role.HasFlag(childRole)) {
                    if (child.Type == type)
                        allChildren.Add(child);
                    allChildren = CollectAllChildrenByRoleAndType(child.Children, allChildren, role, type);
                }
            }
            return allChildren;
        }

        /// <summary>
        /// Recursively finds all children of a node and its children that are of a type.
        /// </summary>
        /// <param name="rootChildren">The node whose children to collect.</param>
        /// <param name="allChildren">A list of child nodes to add children to.</param>
        /// <param name="type">The children's type to match.</param>
        /// <returns>A list of child nodes.</returns>
        private IList<ManifestItem> CollectAllChildrenByType(IList<ManifestItem> rootChildren, IList<ManifestItem> allChildren, ManifestItemType type)
        {
            if (rootChildren == null) return allChildren;

            foreach (ManifestItem child in rootChildren) {
                if (child.Type == type)
                    allChildren.Add(child);
                allChildren = CollectAllChildrenByType(child.Children, allChildren, type);
            }
            return allChildren;
        }
    }
}
