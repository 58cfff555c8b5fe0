using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Connector.Forge.Common.Tests")]
