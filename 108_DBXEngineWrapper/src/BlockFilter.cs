/*
 * Holds one block filter: a block name, a GUID and a flag for extracting attribute prompts, all
 * set only in the constructor and read through getters. FilePropertyManager compares property set
 * ids with GUID, ignoring case.
 */
using DBXEngineWrapper;
using System.Runtime.InteropServices;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed class BlockFilter : IBlockFilter
  {
    private string blockName;
    private string guid;
    private bool extractAttributePrompt;

    public BlockFilter(

    #nullable enable
    string name, string guid, [MarshalAs(UnmanagedType.U1)] bool extractPrompt)

    #nullable restore
    {
      this.blockName = name;
      this.guid = guid;
      this.extractAttributePrompt = extractPrompt;
    }

    public string BlockName => this.blockName;

    public string GUID => this.guid;

    public bool ExtractAttributePrompt
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get => this.extractAttributePrompt;
    }
  }
}
