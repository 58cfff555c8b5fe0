/*
 * Represents one node in a lazily loaded tree of remote folders. A node with a folder starts with
 * a single placeholder child. BeginExplore tells the caller whether that node's children still
 * need loading. EndExplore replaces the placeholder with the loaded entries and marks the node as
 * explored. GetSelectedChildren walks down the tree to gather selected subscription entries, and
 * GetFolderHierarchy walks up the parent links to build the chain of folders.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf;
using Melvitia.Wpf.Utils;
using Check = Autodesk.Extensions.Check;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal class EntryViewModel : NotifyPropertyChangedBase
    {
        public string Name { get; private set; }

        public IRemoteFileSystem RemoteFileSystem { get; private set; }

        public RemoteFileSystemItem Folder { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<EntryViewModel> Children { get; private set; }

        public bool ExploredChildren { get; private set; }

        public EntryViewModel ParentViewModel { get; }

        protected EntryViewModel(EntryViewModel parentViewModel, string name, IRemoteFileSystem remoteFileSystem,
            RemoteFileSystemItem folder)
        {
            Check.IsNotNull(name, nameof(name));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            
            Name = name;
            RemoteFileSystem = remoteFileSystem;
            Folder = folder;
            ParentViewModel = parentViewModel;
            // Folder nodes get one placeholder child so that BeginExplore sees a non-empty list
            // and reports that loading is due; placeholder entries, which have no folder, get an
            // empty list.
            if (null != folder)
            {
                Children = new System.Collections.ObjectModel.ObservableCollection<EntryViewModel>
                {
                    new ProgressEntryViewModel(this, remoteFileSystem)
                };
            }
            else
            {
                Children = new System.Collections.ObjectModel.ObservableCollection<EntryViewModel>();
            }

            ExploredChildren = false;
        }

        /// <summary>
        /// This constructor is for the designer only; Children is left null, so calling
        /// BeginExplore, EndExplore or GetSelectedChildren on such an instance would throw.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected EntryViewModel()
        {
            WpfUtils.ValidateIsInDesignMode();

            Name = "";
            RemoteFileSystem = null;
            Children = null;
        }

        /// <summary>
        /// Returns true only for a folder node that has not been explored and whose Children is not
        /// empty, which the constructor's placeholder ensures; placeholder entries always get false
        /// because their Folder is null.
        /// </summary>
        public bool BeginExplore()
        {
            if (ExploredChildren)
            {
                return false;
            }
            
            if (null == Folder)
            {
                return false;
            }
            
            if (Children.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The flag is set before filling, so later BeginExplore calls return false even when
        /// children is empty; clearing removes the placeholder first.
        /// </summary>
        public void EndExplore(IEnumerable<EntryViewModel> children)
        {
            ExploredChildren = true;
            Children.Clear();
            foreach (EntryViewModel child in children)
            {
                Children.Add(child);
            }
        }

        /// <summary>
        /// Lazily yields this level's selected subscription entries first, then recurses into every
        /// child, so selections deep in the tree follow those at shallower levels.
        /// </summary>
        public IEnumerable<SubscriptionEntryViewModel> GetSelectedChildren()
        {
            return Children.OfType<SubscriptionEntryViewModel>().Where(e => e.IsSelected)
                .Concat(Children.SelectMany(c => c.GetSelectedChildren()));
        }

        /// <summary>
        /// Climbs from this node through ParentViewModel until it reaches a node without a folder;
        /// because a stack is used, the outermost ancestor comes first. For a chain A &gt; B &gt; C
        /// called on C, it pushes C, B, A and returns [A, B, C].
        /// </summary>
        public SubscriptionFolder[] GetFolderHierarchy()
        {
            var items = new System.Collections.Generic.Stack<SubscriptionFolder>();

            var entry = this;
            var isRoot = true;
            while (null != entry && null != entry.Folder)
            {
                // The topmost node has no parent view model, so it gets a null parent id even if
                // its folder records one.
                var parentIdItem = (null != entry.ParentViewModel) ? entry.Folder.ParentId : null;
                // Every entry uses this node's file system type, and isRoot is true only for the
                // starting node, which ends up last in the array.
                var newFolder = new SubscriptionFolder(this.RemoteFileSystem.RemoteFileSystemType, entry.Folder.Id, entry.Folder.Name, entry.Folder.DisplayName, isRoot, parentIdItem, entry.Folder.Properties);
                items.Push(newFolder);

                entry = entry.ParentViewModel;
                isRoot = false;
            }

            return items.ToArray();
        }
    }
}
