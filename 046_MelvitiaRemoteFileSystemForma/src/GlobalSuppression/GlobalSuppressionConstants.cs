/*
 * Justification text shared by analyzer suppressions on file-scoped namespaces, labelled as a
 * false positive.
 */
namespace Melvitia.RemoteFileSystem.Forma.GlobalSuppression
{
    internal static class GlobalSuppressionConstants
    {
        public const string SuppressMessageFalsePositiveFileScopedNamespaces = "False Positive: https://github.com/SonarSource/sonar-dotnet/issues/4731";
    }
}
