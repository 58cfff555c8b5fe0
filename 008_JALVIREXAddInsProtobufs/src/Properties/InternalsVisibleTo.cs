using System.Runtime.CompilerServices;

// The test helpers of part 107 build the factories themselves.
[assembly: InternalsVisibleTo("JALVIREX.Testing.Common")]
[assembly: InternalsVisibleTo("JALVIREX.AddIns.Protobufs.Tests")]
