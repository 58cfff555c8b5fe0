using System;
using System.IO;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// This class represents the root folder of a namespace.
    /// </summary>
    public class RootShellFolder : ShellFolder
    {
        private readonly Lazy<string> _fullDisplayName;

        private readonly Lazy<string> _fullParsingName;

        /// <summary>
        /// Initializes a new instance of the <see cref="RootShellFolder" /> class.
        /// </summary>
        public RootShellFolder(ShellItemIdList idList)
            : base(idList)
        {
            // Default root attributes. The second constructor and derived classes run after this
            // and can change them.
            Attributes = WindowsShell.SFGAO.SFGAO_CANLINK
                | WindowsShell.SFGAO.SFGAO_FOLDER
                | WindowsShell.SFGAO.SFGAO_HASSUBFOLDER
                | WindowsShell.SFGAO.SFGAO_STORAGEANCESTOR;

            // Computed once on first access and cached, so later changes are not reflected. With
            // isThreadSafe, only one thread runs the factory.
            _fullDisplayName = new Lazy<string>(GetFullDisplayName, isThreadSafe: true);

            _fullParsingName = new Lazy<string>(GetFullParsingName, isThreadSafe: true);

            IsRoot = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RootShellFolder"/> class.
        /// </summary>
        /// <param name="idList">The specified ID list.</param>
        /// <param name="info">An information on the root directory.</param>
        public RootShellFolder(ShellItemIdList idList, DirectoryInfo info)
            : this(idList)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // The base constructor has already set attributes and the lazy names by this point.
            FileSystemPath = info.FullName;
        }

        /// <summary>
        /// Gets the root's full display name, computed once by <see cref="GetFullDisplayName"/>.
        /// </summary>
        public override string FullDisplayName { get => _fullDisplayName.Value; }

        /// <summary>
        /// Gets the root's full parsing name, computed once by <see cref="GetFullParsingName"/>.
        /// </summary>
        public override string FullParsingName { get => _fullParsingName.Value; }

        /// <summary>
        /// Returns the root's full display name.
        /// This behavior is called by <see cref="FullDisplayName"/>.
        /// </summary>
        protected virtual string GetFullDisplayName() => GetRootFullDisplayName();

        /// <summary>
        /// Returns the root's full parsing name.
        /// This behavior is called by <see cref="FullParsingName"/>.
        /// </summary>
        protected virtual string GetFullParsingName() => GetRootFullParsingName();
    }
}
