using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melvitia.Connector.Forge.Common;

/// <summary>
/// Relation ship helper for derivative service.
/// </summary>
internal static class RelationshipHelper
{
    /// <summary>
    /// Parent extensions that represent a drawing
    /// </summary>
    private static HashSet<string> parentDrawingRelationshipExts = new HashSet<string>() {".idw", ".dwg", ".drw", ".slddrw"};
    
    /// <summary>
    /// Child extensions that DWG can have as a drawing link
    /// </summary>
    private static HashSet<string> dwgDrawingChildRelationshipExts = new HashSet<string>() {".iam", ".ipt", ".ipn"};

    /// <summary>
    /// Determines if a file with given relationships has a relationship that is the result of a "Derived"
    /// relationship.  This instructs the derivatives service to package the "children" with the parent package.
    /// </summary>
    /// <param name="parentFileName">The parent file name</param>
    /// <param name="childFileName">The child file name</param>
    /// <returns>A value representing if the child represents a derived file</returns>
    public static bool IsDerivedRelationshipRelationship(string parentFileName, string childFileName)
    {
        bool isDerivedRelationship = false;
        // Only the parent's extension decides the result. If it has none, nothing is derived.
        string extension = Path.GetExtension(parentFileName);
        if (string.IsNullOrEmpty(extension))
        {
            return isDerivedRelationship;
        }

        string childExtension = Path.GetExtension(childFileName) ?? string.Empty;
        // Drawing extensions are matched without regard to case, e.g. ".IDW" counts as a drawing.
        if (parentDrawingRelationshipExts.Contains(extension, System.StringComparer.OrdinalIgnoreCase))
        {
            // If it's a DWG file, we only care about certain extensions
            if (extension.Equals(".dwg", System.StringComparison.OrdinalIgnoreCase))
            {
                // A DWG parent counts only Inventor part, assembly and presentation children, e.g.
                // "a.dwg" with "b.ipt" gives true and with "b.dwg" gives false.
                if (dwgDrawingChildRelationshipExts.Contains(childExtension, System.StringComparer.OrdinalIgnoreCase))
                {
                    isDerivedRelationship = true;
                }
            }
            // Not a DWG so we don't care what type of drawing it is, it will take it.
            else
            {
                // Other drawing parents treat every child as derived, including children with no
                // extension.
                isDerivedRelationship = true;
            }
        }

        return isDerivedRelationship;
    }
}
