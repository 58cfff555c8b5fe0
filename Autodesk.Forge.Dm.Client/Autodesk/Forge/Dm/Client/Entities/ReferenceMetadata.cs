using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Dm.Client.Entities
{
    public class ReferenceMetadata
    {
        /// <summary>The reference's extension data (referenceId, checkedInChildPath and so on).</summary>
        public JObject Data { get; set; } = new JObject();
    }
}
