namespace Autodesk.Forge.Dm.Client.Entities
{
    /// <summary>
    /// One reference between versions, as ListRefs gives it.
    /// </summary>
    public class ReferenceListEntity
    {
        public string Type { get; set; } = "";

        public ReferenceMeta Meta { get; set; } = new ReferenceMeta();
    }
}
