/*
 * Describes where an icon comes from: a location string, an index and GILOUT flags. It counts as
 * valid only when the location has non-whitespace text.
 */
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    using static GILOUT;

    public class IconLocation
    {
        public IconLocation()
        {}

        public virtual string Location { get; set; }

        public virtual int Index { get; set; }

        public virtual GILOUT Options { get; set; }

        internal bool IsValid => !string.IsNullOrWhiteSpace(Location);

        internal void Normalize()
        {
            // A location of "*", matched ignoring case, adds per-class, not-a-file-name and
            // no-shield flags; other locations leave Options untouched.
            if (Location.EqualsIgnoreCase("*"))
            {
                Options |= GIL_PERCLASS | GIL_NOTFILENAME | GIL_FORCENOSHIELD;
            }
        }
    }

}
