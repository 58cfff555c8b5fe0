namespace Autodesk.Forge.Dm.Client.Entities
{
    /// <summary>
    /// The page a paged listing continues on.
    /// </summary>
    public class PageReference
    {
        public int Number { get; set; }
    }
}
