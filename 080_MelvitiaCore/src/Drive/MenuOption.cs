/*
 * An immutable menu entry with a display name, an id and a checked flag, plus one shared separator
 * entry.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;


namespace Melvitia.Core.Drive
{
    internal sealed class MenuOption : IMenuOption
    {
        #region Constructors
        /// <summary>
        /// Names and ids that are null, empty or only whitespace are rejected.
        /// </summary>
        public MenuOption(string displayName, string id, bool isChecked)
        {
            Check.IsNotNullOrWhitespace(displayName, nameof(displayName));
            Check.IsNotNullOrWhitespace(id, nameof(id));

            DisplayName = displayName;
            Id = id;
            IsChecked = isChecked;
        }
        #endregion Constructors


        #region Public members
        public string DisplayName { get; }
        public string Id { get; }
        public bool IsChecked { get; }

        /// <summary>
        /// Lazy creates the separator on first use and, in its default thread-safe mode, only once,
        /// so every caller gets the same instance.
        /// </summary>
        private static readonly Lazy<MenuOption> _separator = new Lazy<MenuOption>(() => new MenuOption("Separator", "Separator", false));

        public static MenuOption GetSeparator()
        {
            return _separator.Value;
        }
        #endregion Public members
    }
}
