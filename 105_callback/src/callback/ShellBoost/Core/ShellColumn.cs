using WindowsShell = callback.ShellBoost.Core.WindowsShell;
using PropertySys = callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.Utilities;
using ShellN;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     Allows to inspect or alter a Shell column.
    /// </summary>
    ///
    public sealed class ShellColumn
    {
        /// <summary>
        /// Each setter below raises HasChanged only when the new value differs from the stored one.
        /// Re-assigning the same value leaves the column unmarked.
        /// </summary>
        private WindowsShell::CM_STATE _state;
        private int _width;
        private int _defaultWidth;
        private int _idealWidth;
        private string _name;

        ///
        /// <summary>
        ///     Initializes a new <see cref="ShellColumn"/>.
        /// </summary>
        ///
        public ShellColumn(PropertySys::PropertyKey propertyKey) => PropertyKey = propertyKey;

        ///
        /// <summary>
        ///     Gets the property key that identifies this column.
        /// </summary>
        ///
        public PropertySys::PropertyKey PropertyKey { get; }

        ///
        /// <summary>
        ///     Gets or sets the column friendly name.
        /// </summary>
        ///
        /// <value>
        ///     A string containing the column name displayed in the column 
        ///     headings and in the column context menu, truncated to 80
        ///     characters. May be empty or <see langword="null"/>.
        /// </value>
        ///
        public string Name
        {
            get => _name;
            set
            {
                // The check uses the value as passed, before truncation.
                if (_name == value) return;
                _name = value;
                    // Names longer than 80 characters keep their first 80. For example, a
                    // 100-character value is stored as characters 0 to 79.
                    if (_name != null && _name.Length > 80)
                        _name = _name.Substring(0, 80);
                HasChanged = true;
            }
        }

        ///
        /// <summary>
        ///     Gets or sets the visibility state.
        /// </summary>
        ///
        /// <value>
        ///     A bitwise combination of one or more of the
        ///     <see cref="WindowsShell::CM_STATE" /> values.
        /// </value>
        ///
        public WindowsShell::CM_STATE State
        {
            get => _state;
            set
            {
                if (_state == value) return;
                _state = value;
                HasChanged = true;
            }
        }

        ///
        /// <summary>
        ///     Gets or sets the current column width.
        /// </summary>
        ///
        /// <value>
        ///     The column width, in pixels.
        /// </value>
        ///
        public int Width
        {
            get => _width;
            set
            {
                if (_width == value) return;
                _width = value;
                HasChanged = true;
            }
        }

        ///
        /// <summary>
        ///     Gets or sets the initial column width.
        /// </summary>
        ///
        /// <value>
        ///     The initial column width, in pixels.
        /// </value>
        ///
        public int DefaultWidth
        {
            get => _defaultWidth;
            set
            {
                if (_defaultWidth == value) return;
                _defaultWidth = value;
                HasChanged = true;
            }
        }

        ///
        /// <summary>
        ///     Gets or sets the ideal width.
        /// </summary>
        ///
        /// <value>
        ///     The maximum width of the items in this column,
        ///     in pixels, or zero to indicate that the maximum
        ///     width is not known.
        /// </value>
        ///
        public int IdealWidth
        {
            get => _idealWidth;
            set
            {
                if (_idealWidth == value) return;
                _idealWidth = value;
                HasChanged = true;
            }
        }

        /// <summary>
        /// These flags are read and written outside this class. Nothing here ever clears
        /// HasChanged; the setters only raise it.
        /// </summary>
        internal bool IsDeleted { get; set; }

        internal bool HasChanged { get; set; }

        internal bool IsNew { get; set; }

        ///
        /// <summary>
        ///     Gets the representation of the column.
        /// </summary>
        ///
        /// <returns>
        ///     The <see cref="Name"/>, or, if this is
        ///     <see langword="null"/> or empty, then the
        ///     <see cref="PropertyKey"/>.
        /// </returns>
        ///
        public override string ToString() => 
            Conversions.Nullify(Name) ?? PropertyKey.ToString();
    }
}
