using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FileSystemMonitor.WindowsService.Tests")]
