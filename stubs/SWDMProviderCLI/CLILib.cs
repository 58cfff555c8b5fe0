// Stand-in for SWDMProviderCLI.CLILib, the native helper that hands out the document manager licence
// keys. No key exists here, so it provides none.
using System;

namespace SWDMProviderCLI
{
    public sealed class CLILib
    {
        public int ProvideNum() => 0;

        public string Provide(int index) => throw new ArgumentOutOfRangeException(nameof(index), "No licence key is available.");
    }
}
