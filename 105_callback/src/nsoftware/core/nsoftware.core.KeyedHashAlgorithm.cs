/*
 * Adds nothing to HashAlgorithm, so ComputeHash here also returns null.
 */
namespace nsoftware.core
{
    internal abstract class KeyedHashAlgorithm : HashAlgorithm
    {
    }
}
