using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Connector.ADrive.Tests")]
