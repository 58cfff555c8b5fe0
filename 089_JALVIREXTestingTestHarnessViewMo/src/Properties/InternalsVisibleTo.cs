using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JALVIREX.Testing.TestHarness.Tests")]
