namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// An operation run on an entity after it is created.
    /// </summary>
    public enum Action
    {
        GenerateThumbnail,
        UpdateThumbnailStatus,
        ClearThumbnailStatusProperty,
        PromoteTempVersion,
    }
}
