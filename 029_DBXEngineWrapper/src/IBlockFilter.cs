/*
 * Selects a block by name and GUID, and can also ask for its attribute prompts to be extracted.
 */
namespace DBXEngineWrapper
{
    public interface IBlockFilter
    {
        public string BlockName { get;  }
        public string GUID { get; }
        public bool ExtractAttributePrompt { get; }
    }
}
