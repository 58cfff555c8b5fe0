using System.Linq;

namespace Melvitia.Common.Utilities;

/// <summary>Joins the tag sets of <see cref="Tags"/> for entries that belong to more than one area.</summary>
public static class TagsExtensions
{
    /// <summary>The tags of both sets, each once, in order.</summary>
    public static string[] With(this string[] tags, string[] more)
    {
        return tags.Concat(more).Distinct().ToArray();
    }
}
