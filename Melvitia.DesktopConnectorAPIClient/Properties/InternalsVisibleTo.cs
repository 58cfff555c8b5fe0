using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.DesktopConnectorAPIClient.Tests")]
