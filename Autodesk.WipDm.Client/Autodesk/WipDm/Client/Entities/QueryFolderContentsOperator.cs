namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// How a folder-contents filter compares.
    /// </summary>
    public enum QueryFolderContentsOperator
    {
        Equal,
        NotEqual,
        Eq = Equal,
    }
}
