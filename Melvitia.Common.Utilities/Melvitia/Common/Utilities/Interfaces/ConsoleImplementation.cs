using System;

namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>The process console.</summary>
public sealed class ConsoleImplementation : IConsole
{
    private static readonly object _lock = new object();

    public void WriteLine(string message) => Console.WriteLine(message);

    public void WriteLineInColor(string message, ConsoleColor color)
    {
        lock (_lock)
        {
            var previous = Console.ForegroundColor;
            Console.ForegroundColor = color;
            try
            {
                Console.WriteLine(message);
            }
            finally
            {
                Console.ForegroundColor = previous;
            }
        }
    }

    public string? ReadLine() => Console.ReadLine();
}
