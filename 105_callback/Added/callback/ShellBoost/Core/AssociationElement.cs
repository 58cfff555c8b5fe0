using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// One element of an item's file association list: an association class and, for the classes
    /// that need one, its string (a ProgID, a perceived type, ...).
    /// </summary>
    public sealed class AssociationElement : IEquatable<AssociationElement>
    {
        public static readonly AssociationElement Star = new AssociationElement(ASSOCCLASS.ASSOCCLASS_STAR, null);
        public static readonly AssociationElement Folder = new AssociationElement(ASSOCCLASS.ASSOCCLASS_FOLDER, null);

        public AssociationElement(ASSOCCLASS type, string @class)
        {
            Type = type;
            Class = @class;
        }

        public ASSOCCLASS Type { get; }
        public string Class { get; }

        public bool Equals(AssociationElement other) => other != null && Type == other.Type && string.Equals(Class, other.Class, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => Equals(obj as AssociationElement);
        public override int GetHashCode() => Type.GetHashCode() ^ (Class == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Class));
        public override string ToString() => Type + (Class == null ? null : ": " + Class);
    }
}
