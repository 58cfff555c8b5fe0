/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace CaldeLio.SWDMProvider
{
    internal class NamespaceDoc
    {
    }
}
