using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.ShellExtensions.DragDropHandler.Tests")]
