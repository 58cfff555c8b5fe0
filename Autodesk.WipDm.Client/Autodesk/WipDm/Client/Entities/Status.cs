namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// How far an aggregate operation got.
    /// </summary>
    public enum Status
    {
        Processing,
        Done,
        Error,
    }
}
